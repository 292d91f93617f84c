/*
 * Rewrites text in the project's Android manifest and ProjectSettings.asset with the package name,
 * app key, orientation, company and product name from AndroidMainfestConfig. The singleton's
 * fields copy the config's static values when it is first constructed, so later config changes do
 * not reach an existing instance. init_pkg_value edits the manifest through ReplaceValue and
 * replace, which swap the text between two delimiters after a marker. init_pkg_value1 edits the
 * settings file through ReplaceValue1, which swaps the text after a separator. Each helper reads
 * the whole file, edits matching lines in memory and writes all lines back, and does nothing if
 * the file does not exist.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;

public class AndroidMainfestScript
{
    private static AndroidMainfestScript _instance;
    /// <summary>
    /// 横竖屏
    /// </summary>
    public bool islandscape = AndroidMainfestConfig.islandscape;
    /// <summary>
    /// 游戏公司名称
    /// </summary>
    public string companeName = AndroidMainfestConfig.companeName;
    /// <summary>
    /// 游戏名称
    /// </summary>
    public string productName = AndroidMainfestConfig.productName;
    /// <summary>
    /// 国际版包名
    /// </summary>
    public string packageName = AndroidMainfestConfig.packageName;
    /// <summary>
    /// 国际版友盟key
    /// </summary>
    public string umentKey = AndroidMainfestConfig.umentKey;

    /// <summary>
    /// 国内版游戏名称
    /// </summary>
    public string chinese_productName = AndroidMainfestConfig.chinese_productName;
    /// <summary>
    /// 国内版包名
    /// </summary>
    public string chinese_packageName = AndroidMainfestConfig.chinese_packageName;
    /// <summary>
    /// 国内版友盟key
    /// </summary>
    public string chinese_umentKey = AndroidMainfestConfig.chinese_umentKey;



    /// <summary>
    /// Paths start from the working directory, so they assume the project root as current
    /// directory.
    /// </summary>
    string fpath = Path.Combine(Environment.CurrentDirectory, "Assets", "Plugins", "Android", "AndroidManifest.xml");

    /// <summary>
    /// Unity's project settings file, edited here as plain text line by line rather than parsed as
    /// YAML.
    /// </summary>
    string fpath1 = Path.Combine(Environment.CurrentDirectory, "ProjectSettings", "ProjectSettings.asset");

    /// <summary>
    /// Creates the instance on the first call and returns that same one afterwards.
    /// </summary>
    public static AndroidMainfestScript getInstance()
    {
        if (_instance == null)
        {
            _instance = new AndroidMainfestScript();
        }
        return _instance;
    }

    public void Start()
    {
    }

   

    /// <summary>
    /// 修改mainfest里包名和key
    /// </summary>
    /// <param name="packageName"></param>
    /// <param name="umentKey"></param>
    public void init_pkg_value(string packageName, string umentKey)
    {

        // On each manifest line containing the marker, the text between the first android:value="
        // after the marker and the next quote is replaced with the new value.
        ReplaceValue(fpath, "Package_Name", "android:value=\"", "\"",packageName);
        ReplaceValue(fpath, "UMENG_APPKEY", "android:value=\"", "\"", umentKey);
        //横竖屏
        if (islandscape)
        {
            // The marker plus plain quote delimiters overwrite the attribute's quoted value, e.g.
            // android:screenOrientation="portrait" becomes android:screenOrientation="landscape".
            ReplaceValue(fpath, "android:screenOrientation", "\"", "\"", "landscape");
        }
        else
        {
            ReplaceValue(fpath, "android:screenOrientation", "\"", "\"", "portrait");
        }


    }

    /// <summary>
    /// 修改设置里的包名
    /// </summary>
    /// <param name="gamename"></param>
    /// <param name="company"></param>
    /// <param name="pacakagename"></param>
    public void init_pkg_value1(string gamename, string company, string pacakagename)
    {
        // Each call rewrites the text after ": " on every line containing the key, e.g.
        // productName: Old becomes productName: New.
        ReplaceValue1(fpath1, "companyName", ": ", company);
        ReplaceValue1(fpath1, "productName", ": ", gamename);
        // The indented Android: key appears on several lines; ReplaceValue1 rewrites only the one
        // directly after a line containing applicationIdentifier.
        ReplaceValue1(fpath1, "    Android:", ": ", pacakagename);
        // Version name and version code are reset to 1.0 and 1 on every run.
        ReplaceValue1(fpath1, "bundleVersion", ": ", "1.0");
        ReplaceValue1(fpath1, "AndroidBundleVersionCode", ": ", "1");
    }

    /// <summary>
    /// 修改内容
    /// </summary>
    /// <param name="fpath"></param>
    /// <param name="bjStr"></param>
    /// <param name="bfStr"></param>
    /// <param name="afStr"></param>
    /// <param name="rpconent"></param>
    public void ReplaceValue(string fpath, string bjStr, string bfStr, string afStr, string rpconent)
    {
        MonoBehaviour.print(rpconent);

        if (File.Exists(fpath))
        {
            string[] lines = File.ReadAllLines(fpath);
            for (int i = 0; i < lines.Length; i++)
            {
                if (lines[i].Contains(bjStr))
                {
                    lines[i] = replace(lines[i], bjStr, bfStr, afStr, rpconent);
                }
            }
            // The file is written back even when no line matched, using the platform's newline
            // sequence.
            File.WriteAllLines(fpath, lines);
        }
    }

    /// <summary>
    /// 修改内容   
    /// </summary>
    /// <param name="fpath"></param>
    /// <param name="bjStr"></param>
    /// <param name="fgf"></param>
    /// <param name="rpconent"></param>
    public void ReplaceValue1(string fpath, string bjStr, string fgf, string rpconent)
    {
        MonoBehaviour.print(rpconent);
        // Holds the previous line, after any edit, so the Android key can be matched by the line
        // that precedes it.
        string lineb = string.Empty;
        if (File.Exists(fpath))
        {
            string[] lines = File.ReadAllLines(fpath);
            for (int i = 0; i < lines.Length; i++)
            {
                if (lines[i].Contains(bjStr))
                {
                    // Regex.Split treats the separator as a pattern; ": " has no special
                    // characters, so it splits literally and strs[1] is the text after the first
                    // separator.
                    string[] strs = Regex.Split(lines[i], fgf, RegexOptions.IgnoreCase);
                    if (strs.Length > 1)
                    {

                        if (strs[0].Equals("    Android") && lineb.Contains("applicationIdentifier"))
                        {
                            lines[i] = lines[i].Replace(strs[1], rpconent);
                        }
                        else if (lines[i] != string.Empty && !bjStr.Equals("    Android:"))
                        {
                            lines[i] = lines[i].Replace(strs[1], rpconent);
                        }

                    }
                }
                lineb = lines[i];
            }
            File.WriteAllLines(fpath, lines);
        }
    }


    /// <summary>
    /// 替换
    /// </summary>
    /// <param name="totalStr"></param>
    /// <param name="bjStr"></param>
    /// <param name="bfStr"></param>
    /// <param name="afStr"></param>
    /// <param name="rpconent"></param>
    /// <returns></returns>
    public string replace(string totalStr, string bjStr, string bfStr, string afStr, string rpconent)
    {

        //所在位置
        int index = totalStr.IndexOf(bjStr);

        //前面一段截取
        string str1 = totalStr.Substring(0, index);

        //标记之后的截取
        string str2 = totalStr.Substring(index, totalStr.Length - index);

        //获取bfStr的位置
        int bfStrIndex = str2.IndexOf(bfStr);
        //前面一段截取 包含bfStr
        string str3 = str2.Substring(0, bfStrIndex + bfStr.Length);
        //后面一段截取
        string str4 = str2.Substring(bfStrIndex + bfStr.Length, str2.Length - (bfStrIndex + bfStr.Length));

        //后面一段截取减去afstr之前的部分
        int afStrIndex = str4.IndexOf(afStr);
        //获取所要替换的部分
        string str5 = str4.Substring(0, afStrIndex);
        //替换之后
        str5 = rpconent;

        // The closing delimiter and the rest of the line are kept; only the old text between the
        // delimiters is dropped.
        string str6 = str4.Substring(afStrIndex, str4.Length - afStrIndex);

        // E.g. x android:screenOrientation="portrait" y with that marker and quote delimiters
        // becomes x android:screenOrientation="landscape" y.
        string result = str1 + str3 + str5 + str6;
        return result;


    }
}

/// <summary>
/// Static build values read by AndroidMainfestScript's field initializers; they take effect only if
/// set before the first getInstance call.
/// </summary>
public class AndroidMainfestConfig
{
    public static bool islandscape = false;
    /// <summary>
    /// 游戏公司名称
    /// </summary>
    public static string companeName = "aaaaaaaaaaa";
    /// <summary>
    /// 游戏名称
    /// </summary>
    public static string productName = "aaaaaaaaaaa";
    /// <summary>
    /// 国际版包名
    /// </summary>
    public static string packageName = "aaaaaaaaaaa";
    /// <summary>
    /// 国际版友盟key
    /// </summary>
    public static string umentKey = "aaaaaaaaaaa";

    /// <summary>
    /// 国内版游戏名称
    /// </summary>
    public static string chinese_productName = "aaaaaaaaaaa";
    /// <summary>
    /// 国内版包名
    /// </summary>
    public static string chinese_packageName = "com.ttt.ttt";
    /// <summary>
    /// 国内版友盟key
    /// </summary>
    public static string chinese_umentKey = "aaaaaaaaaaa";
}
