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

    static bool s_Started;

    // dataPath: the persistentDataPath folder (null: GAME_DATA_PATH or the default);
    // reportServer: the report server's base address (null: GAME_REPORT_SERVER or 127.0.0.1:5080).
    public static void Start(string dataPath = null, string reportServer = null)
    {
        if (s_Started)
            ResetStatics(typeof(Core.Utilities.GameManager).Assembly);
        s_Started = true;
        Engine.Reset(dataPath);
        PassengerTransportTycoon.Config.ReportServer = reportServer
            ?? Environment.GetEnvironmentVariable("GAME_REPORT_SERVER") ?? DefaultReportServer;
        Scenes.Register();
        SceneManager.LoadScene("LoadScene");
    }

    // Each type's statics back to what a new process has: defaults, then the static initializers
    // (a second start in one process, as the tests make).
    static void ResetStatics(Assembly assembly)
    {
        var types = new HashSet<Type>();
        foreach (Type type in assembly.GetTypes())
        {
            for (Type t = type; t != null && t.Assembly == assembly; t = t.BaseType)
            {
                if (!t.ContainsGenericParameters)
                    types.Add(t);
            }
        }
        foreach (Type type in types)
        {
            try
            {
                ResetStatics(type);
            }
            catch (Exception e) when (e is TargetInvocationException || e is TypeInitializationException)
            {
                // An initializer that needs the running game (KingTool's): it runs when first used.
            }
        }
    }

    static void ResetStatics(Type type)
    {
        bool hasReadonly = false;
        foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
        {
            if (field.IsLiteral)
                continue;
            if (field.IsInitOnly)
            {
                if (field.GetValue(null) is IDictionary dictionary)
                    dictionary.Clear();
                else if (field.GetValue(null) is IList list && !list.IsFixedSize)
                    list.Clear();
                hasReadonly = true;
                continue;
            }
            field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
        }
        // Readonly statics are cleared above: their initializer is not run twice.
        if (!hasReadonly)
            type.TypeInitializer?.Invoke(null, null);
    }
}
