using UnityEngine;
using System;
using System.Text;
using System.Collections.Generic;
#if UNITY_EDITOR
using UnityEditor;
#endif

public static class UnCrack
{
    private static Dictionary<string, string> NamesDict;
    private static Dictionary<string, int> valuesDict;
    private static Dictionary<string, string> namesDict
    {
        get
        {
            if (NamesDict != null)
                return NamesDict;

            NamesDict = new Dictionary<string, string>();

            // Кодировка PlayerPrefs
            NamesDict.Add("WaveNumberSave", "value-879567777");
            NamesDict.Add("DailyBonusReady", "value-1012962403");
            NamesDict.Add("Experiance", "value1907778574");
            NamesDict.Add("PointPowerWave", "value2103139854");
            NamesDict.Add("PointHelthDemon", "value1372490872");
            NamesDict.Add("PointHelthEvil", "value-1618248089");
            NamesDict.Add("PointHelthGoon", "value-1618195046");
            NamesDict.Add("PointHelthHarpy", "value1376070639");
            NamesDict.Add("PointHelthBoss", "value-1618343872");
            NamesDict.Add("PointHelthHunger", "value-273141050");
            NamesDict.Add("PointHelthHell", "value-1618174960");
            NamesDict.Add("MonstersKilled", "value1199984086");
            NamesDict.Add("DefeatsNum", "value1361923558");
            NamesDict.Add("LeaderBoardActive", "value-1676449629");
            NamesDict.Add("NoAds", "value75407119");
            NamesDict.Add("PlayedTime", "va");

            return NamesDict;
        }
        set { NamesDict = value; }
    }
    private static int lastRnd = 1;

    public static string UnCrackIntString(int unVal, DateTime dt, string key = "")
    {
        int val = unVal * (dt.Second + 1) + dt.Minute * dt.Hour;
        byte[] data = BitConverter.GetBytes(val);

        byte[] hours = new byte[(data.Length + 1)];
        data.CopyTo(hours, 0);
        hours.SetValue(Convert.ToByte(dt.Hour), hours.Length - 1);

        string res = Convert.ToBase64String(hours);
        if (key == string.Empty)
            return res;
        for (int i = 0; i < key.Length; i++)
        {
            if (2 * i + 1 < res.Length)
                res = res.Insert(2 * i + 1, key.Substring(i, 1));
            else if (2 * i + 1 < res.Length + 1)
                res += key.Substring(i, 1);
        }
        return res;
    }

    public static string UnCrackFloatString(float unVal, DateTime dt,string key="")
    {
        float val = unVal * (dt.Second + 1) + dt.Minute * dt.Hour;
        byte[] data = BitConverter.GetBytes(val);
        byte[] hours = new byte[(data.Length + 1)];
        data.CopyTo(hours, 0);
        hours.SetValue(Convert.ToByte(dt.Hour), hours.Length - 1);
        string res = Convert.ToBase64String(hours);
        if (key == string.Empty)
            return res;
        for (int i = 0; i < key.Length; i++)
        {
            if (2 * i + 1 < res.Length)
                res = res.Insert(2 * i + 1, key.Substring(i, 1));
            else if (2 * i + 1 < res.Length + 1)
                res += key.Substring(i, 1);
        }
        return res;
    }
    public static string UnDateCrack(DateTime dt)
    {
        var rnd = new System.Random(lastRnd);
        var rndVal = rnd.Next(11, 99);
        lastRnd = rndVal;

        string resultStr = string.Empty;
        if (dt.Hour == 0)
        { resultStr += "00"; }
        else if (dt.Hour.ToString().Length == 1)
        {
            resultStr += "0" + dt.Hour.ToString();
        }
        else
        { resultStr += dt.Hour.ToString(); }

        if (dt.Minute == 0)
        { resultStr += "00"; }
        else if (dt.Minute.ToString().Length == 1)
        {
            resultStr += "0" + dt.Minute.ToString();
        }
        else
        { resultStr += dt.Minute.ToString(); }

        if (dt.Second == 0)
        { resultStr += "00"; }
        else if (dt.Second.ToString().Length == 1)
        {
            resultStr += "0" + dt.Second.ToString();
        }
        else
        { resultStr += dt.Second.ToString(); }
        resultStr += rndVal;
        string unResultStr = string.Empty;
        for (int i = (resultStr.Length - 1); i >= 0; i--)
            unResultStr += resultStr[i].ToString();
        return Convert.ToBase64String(Encoding.ASCII.GetBytes(unResultStr));
    }

    public static DateTime DateCrack(string dtString)
    {
        byte[] resultB;
        resultB = Convert.FromBase64String(dtString);
        string resultS = Encoding.ASCII.GetString(resultB);
        resultS = resultS.Substring(2, 6);
        char[] resultA = new char[6];
        for (int i = (resultS.Length - 1); i >= 0; i--)
            resultA[(resultA.Length - 1) - i] = resultS[i];
        DateTime dt = new DateTime(1, 1, 1, Convert.ToInt32(resultA[0].ToString() + resultA[1].ToString()),
            Convert.ToInt32(resultA[2].ToString() + resultA[3].ToString()), Convert.ToInt32(resultA[4].ToString() + resultA[5].ToString()));
        return dt;
    }
    public static string DeleteKeyFromString(string origin, string key)
    {
        for (int i = 0; i < key.Length; i++)
        {
            if (i + 1 >= origin.Length)
                break;
            if (origin[i + 1] == key[i])
                origin = origin.Remove(i + 1, 1);
            else
            {
                return "false";
            }
        }
        return origin;
    }
    public static int CrackStringInt(string res, string t,string key="")
    {
        DateTime tdt = DateCrack(t);
        res = DeleteKeyFromString(res, key);
        if (res == "false")
            return 0;
        byte[] resultB = Convert.FromBase64String(res);
        if (resultB.Length > 0)
            Array.Resize<byte>(ref resultB, resultB.Length - 1);
        var val = BitConverter.ToInt32(resultB, 0) - tdt.Minute * tdt.Hour;
        return val / (tdt.Second + 1);
    }
    public static float CrackStringFloat(string res, string t, string key = "")
    {
        DateTime tdt = DateCrack(t);
        res = DeleteKeyFromString(res, key);
        if (res == "false")
            return 0;
        byte[] resultB = Convert.FromBase64String(res);

        if (resultB.Length > 0)
            Array.Resize<byte>(ref resultB, resultB.Length - 1);
        var val = BitConverter.ToSingle(resultB, 0) - tdt.Minute * tdt.Hour;
        return val / (tdt.Second + 1);
    }
    private static string TestName(string name,string type="int")
    {
        switch (type)
        {
            case "int":
                {
                    if (PlayerPrefs.HasKey(name) && PlayerPrefs.GetInt(name) != 0)
                        if (!namesDict.ContainsKey(name) || PlayerPrefs.GetString(namesDict[name]) == string.Empty)
                            break;
                    if (namesDict.ContainsKey(name))
                        name = namesDict[name];
                    break;
                }
            case "string":
                {
                    if (PlayerPrefs.HasKey(name) && PlayerPrefs.GetString(name) != string.Empty)
                        if (!namesDict.ContainsKey(name) || PlayerPrefs.GetString(namesDict[name]) == string.Empty)
                            break;
                    if (namesDict.ContainsKey(name))
                        name = namesDict[name];
                    break;
                }
            case "float":
                {
                    if (PlayerPrefs.HasKey(name) && PlayerPrefs.GetFloat(name) != 0)
                        if (!namesDict.ContainsKey(name) || PlayerPrefs.GetString(namesDict[name]) == string.Empty)
                            break;
                    if (namesDict.ContainsKey(name))
                        name = namesDict[name];
                    break;
                }
        }
        return name;
    }
    #region Methods
    public static void SetInt(string key, int value)
    {
        DateTime dt = DateTime.Now;
        key = TestName(key);
        string keyStr = UnDateCrack(dt);
        PlayerPrefs.SetString(key + "1857393595", keyStr);
        PlayerPrefs.SetString(key, UnCrackIntString(value, dt, keyStr));
    }

    public static int GetInt(string key, int defValue = 0)
    {
        string testStr = string.Empty;
        key = TestName(key);
        if (PlayerPrefs.HasKey(key + "1857393595"))
            testStr = PlayerPrefs.GetString(key + "1857393595");
        if (testStr != string.Empty)
        {
            var result = CrackStringInt(PlayerPrefs.GetString(key), testStr, testStr);
            if (result == 0)
                return defValue;
            return result;
        }
        else
        {
            return PlayerPrefs.GetInt(key, defValue);
        }
    }
    public static void SetFloat(string key, float value)
    {
        DateTime dt = DateTime.Now;
        key = TestName(key, "float");
        string keyStr = UnDateCrack(dt);
        PlayerPrefs.SetString(key + "1857393595", keyStr);
        PlayerPrefs.SetString(key, UnCrackFloatString(value, dt, keyStr));
    }

    public static float GetFloat(string key, float defValue = 0)
    {
        string testStr = string.Empty;
        key = TestName(key, "float");
        if (PlayerPrefs.HasKey(key + "1857393595"))
            testStr = PlayerPrefs.GetString(key + "1857393595");
        if (testStr != string.Empty)
        {
            var result = CrackStringFloat(PlayerPrefs.GetString(key), testStr, testStr);
            if (result == 0)
                return defValue;
            return result;
        }
        else
        {
            return PlayerPrefs.GetFloat(key, defValue);
        }
    }

    public static void DeleteKey(string key)
    {
        PlayerPrefs.DeleteKey(key);
        PlayerPrefs.DeleteKey(key + "1857393595");
        if (namesDict.ContainsKey(key))
        {
            PlayerPrefs.DeleteKey(namesDict[key]);
            PlayerPrefs.DeleteKey(namesDict[key] + "1857393595");
        }
    }
    #endregion
}
