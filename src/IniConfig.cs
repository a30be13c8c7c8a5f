/*
 * Reads and rewrites INI-style text files made of [section] headers, key = value lines with an
 * optional ; remark, and ; comment lines. Every call reads the whole file again. GetString walks
 * it line by line to find the key inside the named section, and GetInt pulls an integer out of
 * that text. SetString rebuilds the entire file with the one value changed or added. The private
 * helpers split a line into section, key, value and remark, and the static wrappers build a
 * throwaway instance per call so callers can pass a file path each time.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;

using UnityEngine;

public class IniConfig
{
    private string filePath;            // ini配置文件路径

    public IniConfig(string filePath)
    {
        this.filePath = filePath;
    }

    /// <summary>
    /// Logs each section header and each key = value pair in file order, skipping blank and comment
    /// lines; a missing file logs nothing.
    /// </summary>
    public void Traversing()
    {
        string data = ReadFile(this.filePath) ?? string.Empty;
        StringReader sr = new StringReader(data);

        string line = null;

        while ((line = sr.ReadLine()) != null)
        {
            string trimLine = line.Trim();
            // Uses the untrimmed line, since GetSection finds the bracketed part anywhere in it.
            string section = GetSection(line);
            string[] expression = GetExpressionArray(line);
            if (string.IsNullOrEmpty(trimLine) || trimLine[0] == ';' )
            {
                // 空行或者是注释
                continue;
            }
            else if (section != null)
            {
                // 获取到节点
                Debug.Log(string.Empty);
                Debug.Log(section);
            }
            else if (expression != null)
            {
                string key = GetKeyInExpressionArray(expression);
                string value = GetValueInExPressionArray(expression);
                Debug.Log(key + " = " + value);
            }
        }
    }

    /// <summary>
    /// 读取ini文件的数据
    /// </summary>
    /// <returns>The file.</returns>
    /// <param name="filePath">File path.</param>
    private string ReadFile(string filePath)
    {
        if (!File.Exists(filePath))
        {
            return null;
        }

        // Encoding.Default is used both here and in SetString, so a file is written back in the
        // encoding it was read with.
        FileStream fs = new FileStream(filePath, FileMode.Open);
        StreamReader sr = new StreamReader(fs, System.Text.Encoding.Default);

        string data = sr.ReadToEnd();

        sr.Close();
        fs.Close();

        return data;
    }

    /// <summary>
    /// 判断字符串是否含有表达式，含有时按'='和';'分割
    /// </summary>
    /// <returns>The expression array, or null.</returns>
    /// <param name="str">String.</param>
    private string[] GetExpressionArray(string str)
    {
        // For example, "Volume = 10 ; max 20" splits into "Volume ", " 10 " and " max 20". A line
        // without '=' gives null.
        if (str.Contains("=") )
        {
            // The key ends at the first '=', so a value keeps any later '='. The value ends at its
            // first ';' and the rest goes in slot 2 as the remark.
            int iEquals = str.IndexOf('=');
            return (str.Substring(0, iEquals) + ";" + str.Substring(iEquals + 1)).Split(new char[] { ';' }, 3);
        }
        return null;
    }

    /// <summary>
    /// 用正则表达式逐一匹配字符串，查看是否含有小节
    /// </summary>
    /// <returns>The section, or null.</returns>
    /// <param name="str">String.</param>
    private string GetSection(string str)
    {
        #region  正则表达式参考文档说明
        // . 匹配除 "\n" 之外的任何单个字符
        // \部分失效后。若要匹配这些特殊字符，必须首先使字符转义，例如"\\n"，才能匹配除换行符外的任何单字符。
        // * 重复零次或更多次
        // + 重复一次或更多次
        // .* 任意匹配C#中所有的字符
        #endregion

        Match match = Regex.Match(str, Regex_SectionPattern);
        // The pattern needs '[' followed by a word character and runs greedily to the last ']' on
        // the line. So "  [GAMEMODE] ;x" yields "[GAMEMODE]", while "[ X]" or "[]" is not a
        // section.
        if (match.Success)
        {
            return str.Substring(match.Index, match.Length);
        }
        return null;
    }

    /// <summary>
    /// 获取位于数组下标0的key
    /// </summary>
    /// <returns>The key in expression array.</returns>
    /// <param name="exp">Exp.</param>
    private string GetKeyInExpressionArray(string[] exp)
    {
        if (exp != null && exp.Length > 0)
        {
            // Keys are trimmed here, so GetString and SetString compare them exactly and
            // case-sensitively with the caller's key, ignoring surrounding spaces.
            return exp[0].Trim();
        }
        return null;
    }

    /// <summary>
    /// 获取位于数组下标1的value
    /// </summary>
    /// <returns>The value in ex pression array.</returns>
    /// <param name="exp">Exp.</param>
    private string GetValueInExPressionArray(string[] exp)
    {
        if (exp != null && exp.Length >= 2)
        {
            return exp[1].Trim();
        }
        return null;
    }

    /// <summary>
    /// 获取位于数组下标2的remark
    /// </summary>
    /// <returns>The remark in ex pression array.</returns>
    /// <param name="exp">Exp.</param>
    private string GetRemarkInExPressionArray(string[] exp)
    {
        if (exp != null && exp.Length >= 3)
        {
            // Puts the ';' back so SetString can append the remark as text. Without a remark the
            // result is null, which concatenates as nothing.
            return ";" + exp[2].Trim();
        }
        return null;
    }

    //================================ 读写相关操作 ============================

    /// <summary>
    /// Gets the string.从ini文件中获取section节点中key对应的string值
    /// </summary>
    /// <returns>The string.</returns>
    /// <param name="section">Section.</param>
    /// <param name="key">Key.</param>
    /// <param name="defaultValue">Default value.</param>
    public string GetString(string section, string key, string defaultValue)
    {
        // Returns defaultValue when the file is missing, the section never appears, or the key is
        // not in it. The header must match "[section]" exactly. Inside the section the first
        // matching key wins, and the next different header ends the search.
        string data = null;

        if ((data = this.ReadFile(this.filePath)) == null)
        {
            // data为null:文件读取错误或文件不存在
            return defaultValue;
        }

        StringReader reader = new StringReader(data);

        string line = null;

        string result = defaultValue;
        string curSection = null;
        while ((line = reader.ReadLine()) != null)
        {
            // 每次从ini读出的当前行
            string trimLine = line.Trim();
            string strSection = GetSection(line);
            string[] expression = GetExpressionArray(line);

            // Comment lines are skipped before any other check, so a line starting with ';' is
            // never taken as a header or key.
            if(string.IsNullOrEmpty(trimLine) || trimLine[0] == ';' )
            {
                 // 当前行为空行或是注释行
                continue;
            } 
            else if( curSection == null && "[" + section + "]" == strSection )
            {
                // 找到了节点
                curSection = strSection;
            }
            else
            {
            	// A key = value line before the wanted header is ignored, because curSection is
            	// still null there.
            	if ( curSection != null && strSection != null && curSection != strSection )
                {
                    // 离开了节点
                    break;
                }
                else if ( curSection != null && expression != null )
                {
                    // 节点中含有分割的key=value
                    if (key == GetKeyInExpressionArray(expression))
                    {
                        //key值匹配，获取该key的value
                        result = GetValueInExPressionArray(expression);
                        break;
                    }
                }
            }
        }

        reader.Close();

        return result;
    }

    /// <summary>
    /// Gets the int.从ini文件中获取section节点中key对应的int值
    /// </summary>
    /// <returns>The int.</returns>
    /// <param name="section">Section.</param>
    /// <param name="key">Key.</param>
    /// <param name="defaultValue">Default value.</param>
    public int GetInt(string section, string key, int defaultValue)
    {
        string value = GetString(section, key, defaultValue.ToString());
        // Takes the first integer run in the text. For example, "12 coins" gives 12 and "-3.5"
        // gives -3, while text with no digits gives defaultValue.
        Match match = Regex.Match(value, Regex_IntPattern);
        if (match.Success)
        {
            return Int32.Parse(value.Substring(match.Index, match.Length));
        }
        return defaultValue;
    }

    /// <summary>
    /// Sets the string.把section节点中key对应的值设置为newValue(如果不存在该节点或key，则创建)
    /// </summary>
    /// <param name="section">Section.</param>
    /// <param name="key">Key.</param>
    /// <param name="newValue">New value.</param>
    public void SetString(string section, string key, string newValue)
    {
        // The old text is read in full before FileMode.Create empties the file, so everything
        // written below becomes the new file content.
        string data = this.ReadFile(this.filePath);
        if ((data = this.ReadFile(this.filePath)) == null)
        {
            data = string.Empty;
        }

        StringReader reader = new StringReader(data);
        FileStream fs = new FileStream(filePath, FileMode.Create);
        StreamWriter writer = new StreamWriter(fs, System.Text.Encoding.Default);

        string line = null;
        string curSection = null;
        string curKey = null;
        while ((line = reader.ReadLine()) != null)
        {
            // 每次从ini读出的是行
            string trimLine = line.Trim();
            string strSection = GetSection(line);
            string[] expression = GetExpressionArray(line);
            string strKey = GetKeyInExpressionArray(expression);
            string remark = GetRemarkInExPressionArray(expression);

            // Blank lines are dropped on rewrite, while comment lines are kept exactly as they
            // were.
            if (string.IsNullOrEmpty(trimLine))
            {
                // 当前行为空，不做处理
                continue;
            }
            else if (trimLine[0] == ';')
            {
                // 当前行为注释，照样写回去
                writer.WriteLine(line);
                continue;
            }
            else if (curSection != null)
            {
                // 存在已经true的curSection，有true的节点了
                if (key == strKey)
                {
                    // curKey 就是key，找到key对应的key了，所以可以修改,把curKey设置成key
                    curKey = key;
                    writer.WriteLine(strKey + " = " + newValue + "\t" + remark);
                    // 修改完并且后面的都不做改变时，把剩下的写回去
                    break;
                }
                else if (strSection != null && "[" + section + "]" != strSection )
                {
                    // 进入了其他节点，说明当前节点中没有该key，在新节点前插入key = newValue
                    curKey = key;
                    writer.WriteLine(key + " = " + newValue);
                    writer.WriteLine(string.Empty);
                    writer.WriteLine(strSection);
                    break;
                }
                else
                {
                    // 上面两种情况都不是，就不修改curkey，照常写回去
                    writer.WriteLine(line);
                }

            }
            else if(strSection != null)
            {   // 运行到此curSection不存在并且还没出现真正的节点，出现"["
                //重新开始设置，因为当前行的节点不是真正要设置的节点
                writer.WriteLine(string.Empty);
                writer.WriteLine(line);
                if ("[" + section + "]" == strSection )
                {
                    // 出现了真正节点(只有两个条件相等时才表示真正的节点被找到)
                    curSection = section;
                }
            }
            else
            {   // 如果前面若没找到key，也没找到节点，则直接写
                writer.WriteLine(line);
            }
        }

        //在读完文件后都没找到的最后一种情况
        if (curSection != null && curKey == null)
        {
            curKey = key;
            writer.WriteLine(key + " = " + newValue);
        }
        // Neither section nor key existed, so a new section holding the key is added at the end.
        // For example, for "[A]\nx=1", SetString("B","z","5") keeps "[A]" and "x=1", then appends
        // a blank line, "[B]" and "z = 5".
        if(curSection == null && curKey == null)
        {
            curSection = section;
            curKey = key;
            writer.WriteLine(string.Empty);
            writer.WriteLine("[" + section + "]");
            writer.WriteLine(key + " = " + newValue);
        }

        // Lines after the change are copied trimmed: indentation is lost, blank lines are dropped,
        // and each header gets one blank line before it.
        while ((line = reader.ReadLine()) != null)
        {
            string trimLine = line.Trim();

            if (string.IsNullOrEmpty(trimLine))
            {
                continue;
            }

            if (trimLine[0] == '[')
            {
                writer.WriteLine(string.Empty);
            }

            writer.WriteLine(trimLine);
        }

        reader.Close();
        writer.Close();
        fs.Close();
    }

    /// <summary>
    /// Sets the int.把section节点中key对应的值设置为newValue(如果不存在该节点或key，则创建)
    /// </summary>
    /// <param name="section">Section.</param>
    /// <param name="key">Key.</param>
    /// <param name="newValue">New value.</param>
    public void SetInt(string section, string key, int newValue)
    {
        this.SetString(section, key, newValue.ToString());
    }

    //================================ 静态方法：调用时无需产生对象 ============

    public static string ReadString(string section, string key, string strDefault, string filePath)
    {
        IniConfig ini = new IniConfig(filePath);
        return ini.GetString(section, key, strDefault);
    }

    public static int ReadInt(string section, string key, int iDefault, string filePath)
    {
        IniConfig ini = new IniConfig(filePath);
        return ini.GetInt(section, key, iDefault);
    }

    public static float ReadFloat(string section, string key, float fDefault, string filePath)
    {
        // A missing key yields an empty string, which fails to parse, so fDefault is returned.
        string strVal = ReadString(section, key, string.Empty, filePath);

        float fVal;
        if (float.TryParse(strVal, out fVal))
        {
            return fVal;
        }

        return fDefault;
    }

    public static Vector3 ReadVector3(string section, string key, string filePath )
    {
        string strVec = ReadString(section, key, string.Empty, filePath);

        // Accepts "(1,2,3)" or "1,2,3". A missing key gives an empty string, and any missing
        // parts are read as zeros.
        strVec = strVec.Replace("(", string.Empty);
        strVec = strVec.Replace(")", string.Empty);
        string[] strValues = strVec.Split(",".ToCharArray());

        float x, y, z;

        if (!float.TryParse(strValues[0], out x))  x = 0f;
        if (strValues.Length < 2 || !float.TryParse(strValues[1], out y))  y = 0f;
        if (strValues.Length < 3 || !float.TryParse(strValues[2], out z))  z = 0f;

        return new Vector3(x, y, z);
    }

    public static Vector2 ReadVector2(string section, string key, string filePath)
    {
        // Same format as ReadVector3 but with two parts: "(4,5)" gives (4,5), and a missing y
        // becomes 0.
        string strVec = ReadString(section, key, string.Empty , filePath);

        strVec = strVec.Replace("(", string.Empty);
        strVec = strVec.Replace(")", string.Empty);
        string[] strValues = strVec.Split(",".ToCharArray());

        float x, y;

        if (!float.TryParse(strValues[0], out x))  x = 0f;
        if (strValues.Length < 2 || !float.TryParse(strValues[1], out y))  y = 0f;

        return new Vector2(x, y);
    }

    public static int Write(string section, string key, string strVal, string filePath)
    {
        IniConfig ini = new IniConfig(filePath);
        ini.SetString(section, key, strVal);

        // Always returns 0.
        return 0;
    }

    public static int Write(string section, string key, int iVal, string filePath)
    {
        IniConfig ini = new IniConfig(filePath);
        ini.SetInt(section, key, iVal);

        return 0;
    }

    //================================ 用正则表达式处理字符串 ==================
    // 关于正则表达式(用正则表达式处理字符串):
    // 1、有关匹配字符串表达式:
    // \b  匹配一个单词开始或结束的位置
    // \d  匹配一个数字字符
    // \w  匹配包括a-z的任何单词字符
    // \D  匹配任意非数字的字符
    //     匹配空白符(包括空格、制表符、换页符)
    // \w  匹配包括下划线的任何单词字符
    // 2、有关重复匹配的表达式:
    // +表示匹配1次以上
    // *表示匹配0次以上
    // ？表示匹配1次或0次
    // {m}表示匹配m次
    // {m,n}表示匹配m-n次
    // 3、有关特殊字符表达式: + () [] \ * . ?
    // \.                         匹配.
    // \[                         匹配[
    // \)                         匹配)
    // \\                         匹配\
    // 4、有关指定匹配等表达式:
    // [ ]    表示按某一规则匹配一个单词(只能是一个字符的长度),[abc]只匹配一个字符，可能是abc中的任何一个字符如果连续可以用-号代替，例如，[A-Z]表示所有的大写字母。
    // [^...] 匹配不是括号中的字符
    // ()     分组(当被分割开时按照匹配顺序从1开始编号),标志临时存储的字符的子表达式的开始和结束位置(有点像数组元素),需要引用时可以用1代表第一个子表达式，2就表示第二个子表达式,可以匹配字符串的某一部分，也可以用来替换。
    // |      或操作符,如 ^(select|SELECT)$ 匹配select或SELECT
    // 5、有关边缘匹配(都是以非空字符串结果出现)的表达式:
    // ^   匹配字符串的开始位置,\^限制所匹配的字符串出现在待匹配字符串的开始,^也可以放在[]中的开始,表示对这些匹配式的非结果
    // $   匹配字符串的结束位置

    private static string Regex_SectionPattern = "\\[\\w.*\\]";
    /// <summary>
    /// An optional minus sign followed by one or more digits.
    /// </summary>
    private static string Regex_IntPattern = "(-)?\\d+";
}
