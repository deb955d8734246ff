// Starts the game as Unity would start a new process: fresh statics, the scene builders, the
// report server setting, then the first scene ("LoadScene").
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;

public static class Game
{
    public const string DefaultReportServer = "http://127.0.0.1:5080";

    // dataPath: the persistentDataPath folder (null: GAME_DATA_PATH or the default);
    // reportServer: the report server's base address (null: GAME_REPORT_SERVER or 127.0.0.1:5080).
    public static void Start(string dataPath = null, string reportServer = null)
    {
        ResetStatics();
        Engine.Reset(dataPath);
        PassengerTransportTycoon.Config.ReportServer = reportServer
            ?? Environment.GetEnvironmentVariable("GAME_REPORT_SERVER") ?? DefaultReportServer;
        Scenes.Register();
        SceneManager.LoadScene("LoadScene");
    }

    static List<(FieldInfo field, object value, object[] items)> s_Statics;

    // Each type's statics back to what they were before the first start (a new start in one
    // process, as the tests make); collections get their first entries back.
    public static void ResetStatics()
    {
        if (s_Statics == null)
            s_Statics = FirstStatics();
        foreach ((FieldInfo field, object value, object[] items) in s_Statics)
        {
            object current = field.GetValue(null);
            if (items != null && current is IDictionary dictionary)
            {
                dictionary.Clear();
                foreach (DictionaryEntry entry in items)
                    dictionary.Add(entry.Key, entry.Value);
            }
            else if (items != null && current is IList list)
            {
                list.Clear();
                foreach (object item in items)
                    list.Add(item);
            }
            else if (!field.IsInitOnly)
                field.SetValue(null, value);
        }
    }

    static List<(FieldInfo, object, object[])> FirstStatics()
    {
        Assembly assembly = typeof(Core.Utilities.GameManager).Assembly;
        var types = new HashSet<Type>();
        foreach (Type type in assembly.GetTypes())
        {
            for (Type t = type; t != null && t.Assembly == assembly; t = t.BaseType)
            {
                if (!t.ContainsGenericParameters)
                    types.Add(t);
            }
        }
        var statics = new List<(FieldInfo, object, object[])>();
        foreach (Type type in types)
        {
            if (type == typeof(KingTool))
                continue; // its initializer reads the running game's EffectsManager: it runs when first used
            foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (field.IsLiteral)
                    continue;
                object value = field.GetValue(null);
                object[] items = null;
                if (value is IDictionary dictionary)
                {
                    var entries = new List<object>();
                    foreach (DictionaryEntry entry in dictionary)
                        entries.Add(entry);
                    items = entries.ToArray();
                }
                else if (value is IList list && !list.IsFixedSize)
                {
                    items = new object[list.Count];
                    list.CopyTo(items, 0);
                }
                statics.Add((field, value, items));
            }
        }
        return statics;
    }
}
