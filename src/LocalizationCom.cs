/*
 * In Start, replaces every text_<digits> tag in the sibling Text with the string that TextManager
 * returns for it. For languages other than "cn" it applies isFit to best fit, and it also
 * localizes a ProgressTargetText suffix that begins with "text_".
 */
using System.Text.RegularExpressions;
using Core.Utilities;
using Doozy.Engine.Progress;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class LocalizationCom : MonoBehaviour {

    public bool isFit = false;//只有一行时设为否缩小

    Text text;
	void Start () {
        text = GetComponent<Text>();

        string source = text.text;
        //替换多语言标签
        MatchCollection mc =  Regex.Matches(source, @"text_\d+");
        foreach (Match m in mc)
        {
            // The pattern has no capture groups, so Groups holds only the whole match. Replace
            // swaps every occurrence of that tag at once.
            for (int i = 0; i < m.Groups.Count; i++)
            {
                source = source.Replace(m.Groups[i].Value, TextManager.instance.getString(m.Groups[i].Value));
            }
        }




        text.text = source;
        //调整自大小
        if (TextManager.instance.language != "cn" && !text.resizeTextForBestFit)
        {
            // This runs only while best fit is off. It switches best fit on when isFit is true and
            // never turns off a best fit set in the inspector.
            text.resizeTextForBestFit = isFit;
        }

        var prog = GetComponent<ProgressTargetText>();
        //替换UI进度条后缀
        if (prog != null && prog.Suffix.StartsWith("text_"))
        {
            prog.Suffix = TextManager.instance.getString(prog.Suffix);
        }
    }

    private void Update()
    {

    }
}
