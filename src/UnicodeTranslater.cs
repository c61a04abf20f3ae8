// Unicode与汉字转换器
using System.Text.RegularExpressions;
using System.Text;
using System;
using UnityEngine;

public class UnicodeTranslater : MonoBehaviour
{
    /*************************************************
    Function: ToGB2312(string str)
    Description:    将unity中的unicode 16进制字符串转换为汉字
    Input:  Unicode形的字符
    Return: 汉字字符串
    *************************************************/
    public static string ToGB2312(string str)
    {
        // Matches either a run of word characters or a backslash-u escape with four word
        // characters. Anything else, such as spaces or punctuation, is not matched and is dropped
        // from the result.
        MatchCollection mc = Regex.Matches(str, @"([\w]+)|(\\u([\w]{4}))");
        if (mc != null && mc.Count > 0)
        {
            StringBuilder sbuilder = new StringBuilder();
            foreach (Match ma in mc)
            {
                string temp = ma.Value;
                if (temp.StartsWith(@"\"))
                {
                    temp = temp.Substring(2);
                    byte[] bytes = new byte[2];
                    // A non-hex letter among the four, which \w allows, makes Convert throw a
                    // FormatException.
                    int first = Convert.ToInt32(temp.Substring(0, 2), 16);
                    int end = Convert.ToInt32(temp.Substring(2), 16);
                    bytes[0] = (byte)end;
                    bytes[1] = (byte)first;
                    sbuilder.Append(Encoding.Unicode.GetString(bytes));
                }
                else
                {
                    sbuilder.Append(temp);
                }
            }
            return sbuilder.ToString();
        }
        // When nothing matches at all, the input comes back unchanged.
        return str;
    }


}
