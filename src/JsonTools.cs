// Unity json工具类(对litjson解析改进)
using UnityEngine;
using System;
using LitJson;

/// <summary>
/// Builds and splits packets shaped as a two-element JSON array ["name", body], where the name
/// labels the packet and the body is an object. The builders wrap a name and body. The getters cut
/// the string at character positions without parsing it.
/// </summary>
public static class JsonTools
{
    /*************************************************
    Function: JsonDataToJson(string funcName,JsonData funcValue)
    Description:    封装JsonData对象到string
    Input:  funcName：封装的内容,funcValue：JsonData格式的json文件
    Return: 返回经过转换后的string
    *************************************************/
    public static string JsonDataToJson(String funcName, JsonData funcValue)
    {
        // Adding items to a fresh JsonData makes it an array, so the result serialises as
        // [funcName, funcValue].
        JsonData jd = new JsonData();
        jd.Add(funcName);
        jd.Add(funcValue);
        String jsonStr = JsonMapper.ToJson(jd);
        return jsonStr;
    }


    /*************************************************
    Function: StrToJson(string funcName,string funcValue)
    Description:   string转换为类似json数组格式排版的string
    Input:  funcName：封装的内容,funcValue：string格式的json文件
    Return: 返回转换后的string
    *************************************************/
    public static string StrToJson(String funcName, String funcValue)
    {
        // Joins the text without escaping, so funcValue must already be valid JSON and funcName
        // must hold no quotes. For example, ("login", "{}") gives ["login",{}].
        string jsonStr = "[\"" + funcName + "\"," + funcValue + "]";
        return jsonStr;
    }

    /*************************************************
    Function: JsonToJsonData(String json)
    Description:    将string转换为JsonData类型
    Input:  json：需要转换的string
    Return: JsonData类型数据
    *************************************************/
    public static JsonData JsonToJsonData(String json)
    {
        JsonData jdata = JsonMapper.ToObject(json);
        return jdata;
    }

    /*************************************************
    Function: GetFuncName(String json)
    Description:    获得json内容的封装Key键
    Input:   json：string类型json
    Return: 对应json的key值
    *************************************************/
    public static String GetFuncName(String json)
    {
        // Returns the text between the first and second double quote, so ["login",{"a":1}] yields
        // login. A string with no quote throws an index error.
        return json.Split('"')[1];
    }

    /*************************************************
    Function: GetFuncBody(String json)
    Description:    获得json封装内容体
    Input:  json：string类型,带有封装的键值 ["****",{}]
    Return:   对应json值{}
    *************************************************/
    public static String GetFuncBody(String json)
    {
        // The body runs from the first '{' up to, but not including, the last character, which
        // must be the closing ']'. For example, ["x",{"a":1}] gives {"a":1}. With no '{', IndexOf
        // returns -1 and Substring throws.
        int indexSet = json.IndexOf('{');
        int lengthSet = json.Length - 1;
        string funcbody = json.Substring(indexSet, lengthSet - indexSet);
        return funcbody;
    }


}
