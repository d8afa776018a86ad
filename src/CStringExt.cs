/*
 * Reads the server's JSON into strings, numbers, vectors and the app's data classes, and adds
 * small string and GameObject helpers as extension methods. Every typed read goes through
 * TryParse, which turns a key's value into text with ObjToString. Int, Float, Bool and Str then
 * parse that text and fall back to 0, false or "" when the key is missing, null or unparsable, so
 * a reader never throws on absent data. ToInfo fills simple data classes by matching public field
 * names to keys. Classes whose keys differ from their field names are mapped field by field
 * instead.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using LitJson;
using UnityEngine;

/// <summary>
/// Reading the server's JSON (values as strings, vectors, the app's data classes) and small
/// string and object helpers, as extension methods.
/// </summary>
public static class CStringExt
{
    /// <summary>
    /// A value as text: a JSON string as it is, an object or array as JSON, null as "".
    /// </summary>
    public static string ObjToString(this JsonData data)
    {
        if (data == null)
        {
            return string.Empty;
        }
        if (data.IsString)
        {
            return (string)data;
        }
        if (data.IsObject || data.IsArray)
        {
            return data.ToJson();
        }
        if (data.IsDouble)
        {
            // Invariant culture keeps 1.5 as "1.5" on devices whose culture writes a decimal
            // comma, so Float can parse it back.
            return ((double)data).ToString(CultureInfo.InvariantCulture);
        }
        // Ints, longs and booleans end here; Bool compares without regard to case, so a
        // capitalised "True" still counts as true.
        return data.ToString();
    }

    public static string ObjToString(this object obj)
    {
        if (obj == null)
        {
            return string.Empty;
        }
        // A JsonData passed as object is sent on to the JsonData overload, so it gets the same
        // string, JSON and number handling.
        JsonData data = obj as JsonData;
        return data != null ? data.ObjToString() : obj.ToString();
    }

    /// <summary>
    /// Whether an object has the key; JsonData itself answers this only through IDictionary.
    /// </summary>
    public static bool Contains(this JsonData data, string key)
    {
        // A null node, an array or a scalar all answer false, so a caller may index data[key]
        // after a true answer.
        return data != null && data.IsObject && data.ContainsKey(key);
    }

    /// <summary>
    /// The key's value as text, or null when the key or its value is missing.
    /// </summary>
    public static string TryParse(this JsonData data, string key)
    {
        // A null node also gives null here, because Contains is false for it; the second test
        // catches a key whose JSON value is null.
        if (!data.Contains(key) || data[key] == null)
        {
            return null;
        }
        return data[key].ObjToString();
    }

    /// <summary>
    /// Matches are exact and case-sensitive.
    /// </summary>
    public static bool Contains(string[] array, string value)
    {
        return Array.IndexOf(array, value) >= 0;
    }

    /// <summary>
    /// {"x":..,"y":..} as a vector; a missing or bad axis stays 0, a null node gives zero.
    /// </summary>
    public static Vector2 JsonToVector2(this JsonData data)
    {
        return data == null ? Vector2.zero : new Vector2(Float(data, "x"), Float(data, "y"));
    }

    public static Vector3 JsonToVector3(this JsonData data)
    {
        // Same rules as JsonToVector2, with z read as well.
        return data == null ? Vector3.zero : new Vector3(Float(data, "x"), Float(data, "y"), Float(data, "z"));
    }

    private static int Int(JsonData data, string key)
    {
        int value;
        // A failed parse leaves value at 0: "12" gives 12, while "12.5", "abc" or a missing key
        // give 0.
        int.TryParse(data.TryParse(key), out value);
        return value;
    }

    private static float Float(JsonData data, string key)
    {
        float value;
        // Parsing with the invariant culture reads "2.5" as 2.5 whatever the device's culture is.
        float.TryParse(data.TryParse(key), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        return value;
    }

    private static bool Bool(JsonData data, string key)
    {
        string value = data.TryParse(key);
        // "true", "TRUE" and "1" are true; "0", "yes" and a missing key are false.
        return value != null && (value.Equals("true", StringComparison.OrdinalIgnoreCase) || value == "1");
    }

    private static string Str(JsonData data, string key)
    {
        // Unlike TryParse, this never gives null, so string fields end up "" when the key is
        // absent.
        return data.TryParse(key) ?? string.Empty;
    }

    /// <summary>
    /// Fills the public fields of a data class from the keys of the same name.
    /// </summary>
    private static T ToInfo<T>(JsonData data) where T : new()
    {
        T info = new T();
        // Only public instance fields are filled, matched to keys by their exact names. Fields of
        // any other type, and fields whose key is absent, keep the values the constructor gave
        // them.
        foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public))
        {
            if (!data.Contains(field.Name))
            {
                continue;
            }
            Type type = field.FieldType;
            if (type == typeof(JsonData))
            {
                // The node itself is stored, so nested objects or arrays can be read later.
                field.SetValue(info, data[field.Name]);
            }
            else if (type == typeof(int))
            {
                field.SetValue(info, Int(data, field.Name));
            }
            else if (type == typeof(float))
            {
                field.SetValue(info, Float(data, field.Name));
            }
            else if (type == typeof(bool))
            {
                field.SetValue(info, Bool(data, field.Name));
            }
            else if (type == typeof(string))
            {
                field.SetValue(info, Str(data, field.Name));
            }
        }
        return info;
    }

    public static BookInfo GetBookInfo(this JsonData data) { return ToInfo<BookInfo>(data); }
    public static ChapterInfo GetChapterInfo(this JsonData data) { return ToInfo<ChapterInfo>(data); }
    public static LessonInfo GetLessonInfo(this JsonData data) { return ToInfo<LessonInfo>(data); }
    public static KnowledgePointInfo GetKnowledgePointInfo(this JsonData data) { return ToInfo<KnowledgePointInfo>(data); }
    public static QueryBookInfo GetQueryBookInfo(JsonData data) { return ToInfo<QueryBookInfo>(data); }
    public static CardBookInfo GetCardBookInfo(this JsonData data) { return ToInfo<CardBookInfo>(data); }

    public static CSearchInfo GetSearchInfo(this JsonData data)
    {
        // The server's keys differ from these field names ("Id" goes to m_KId), so ToInfo can't be
        // used and each field is mapped here.
        return new CSearchInfo
        {
            m_KId = Int(data, "Id"),
            m_KName = Str(data, "Name"),
            m_BookId = Int(data, "BookId"),
            m_CategoryName = Str(data, "CategoryName"),
            m_GradeName = Str(data, "GradeName"),
            m_SemesterName = Str(data, "SemesterName"),
            m_Free = Bool(data, "Free"),
        };
    }

    public static HomePageBookInfo GetHomePageBookInfo(this JsonData data)
    {
        // Here "Id" and "Name" are the book's own id and name.
        return new HomePageBookInfo
        {
            m_CategoryId = Int(data, "CategoryId"),
            m_CategoryName = Str(data, "CategoryName"),
            m_BookId = Int(data, "Id"),
            m_BookName = Str(data, "Name"),
            m_GradeId = Int(data, "GradeId"),
            m_GradeName = Str(data, "GradeName"),
            m_SemesterName = Str(data, "SemesterName"),
            m_KPointCount = Int(data, "KPointCount"),
            m_LearnigCount = Int(data, "LearningCount"),
            m_Free = Bool(data, "Free"),
        };
    }

    public static CUserInfo GetUserInfo(this JsonData data)
    {
        CUserInfo info = new CUserInfo();
        info.StrUserID = Str(data, "Id");
        info.StrUserName = Str(data, "NickName");
        info.StrName = Str(data, "Name");
        info.StrPhoneNumber = Str(data, "Phone");
        info.StrPicture = Str(data, "Picture");
        info.m_Token = Str(data, "Token");
        // Without a GradeId key, the grade fields keep their CUserInfo defaults rather than being
        // set to "".
        if (data.Contains("GradeId"))
        {
            info.m_strGradeID = Str(data, "GradeId");
            info.m_strGradeName = Str(data, "GradeName");
        }
        info.m_FreeDay = Float(data, "FreeDay");
        info.m_IsFree = Bool(data, "IsFree");
        return info;
    }

    public static OrderInfo GetAllOrderInfo(this JsonData data)
    {
        OrderInfo info = new OrderInfo();
        info.m_OrderID = Str(data, "Id");
        info.m_OrderNo = Str(data, "OrderNo");
        info.m_OrderPrice = Str(data, "TotalPrice");
        info.m_OrderPayPrice = Str(data, "PayPrice");
        info.m_PayType = Str(data, "PayType");
        // The order state comes from its integer code; a missing or unparsable code becomes state
        // 0.
        info.m_OderState = (eOrderState)Int(data, "OrderState");
        info.m_OrderDate = Str(data, "CreateTime");
        info.m_PayDate = Str(data, "PayTime");
        // Books are read only when the key holds an array; otherwise no books are added to the
        // order.
        if (data.Contains("Books") && data["Books"] != null && data["Books"].IsArray)
        {
            foreach (JsonData book in (IList)data["Books"])
            {
                info.m_OrderBookList.Add(new OrderBookInfo
                {
                    m_GetegoryName = Str(book, "CategoryName"),
                    m_BookContent = Str(book, "Name"),
                    m_BookPrice = Str(book, "Price"),
                    m_BookId = Int(book, "BookId"),
                });
            }
        }
        return info;
    }

    /// <summary>
    /// Cuts text longer than length and marks the cut, e.g. ten characters and "...".
    /// </summary>
    public static string SubstringAddEndStr(this string str, int length, string endStr = "...", int startIndex = 0)
    {
        // With length 10, a 12-character text gives its first 10 characters plus "..."; a text of
        // 10 or fewer characters, null and "" come back unchanged.
        if (string.IsNullOrEmpty(str) || str.Length - startIndex <= length)
        {
            return str;
        }
        return str.Substring(startIndex, length) + endStr;
    }

    /// <summary>
    /// A price as shown to the user, e.g. "¥12.50".
    /// </summary>
    public static string ToPriceStr(this string price)
    {
        float value;
        // "12.5" gives "¥12.50"; a price that doesn't parse, such as "abc", is shown as "¥abc".
        if (float.TryParse(price, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
        {
            return "¥" + value.ToString("F2", CultureInfo.InvariantCulture);
        }
        return "¥" + price;
    }

    /// <summary>
    /// Returns the same object, so a rename can be chained onto a call that creates it.
    /// </summary>
    public static GameObject ReName(this GameObject go, string name)
    {
        go.name = name;
        return go;
    }

    public static void SetScal(this GameObject go, Vector3 scale)
    {
        go.transform.localScale = scale;
    }

    public static void Hide(this GameObject go)
    {
        go.SetActive(false);
    }

    public static void Show(this GameObject go)
    {
        go.SetActive(true);
    }

    public static Transform FindAChild(this Transform transform, string path)
    {
        // The path format is whatever FindHelper.FindChild accepts.
        return FindHelper.FindChild(transform, path);
    }

    public static string ToPlatformStr(this RuntimePlatform platform)
    {
        return LocalDBMgr.ToPlatformStr(platform);
    }
}
