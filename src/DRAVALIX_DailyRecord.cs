/*
 * Keeps a per-day tally of coins, tickets and running time in a monthly tab-separated text file,
 * with a backup copy. LOGFORMAT parses and writes one day's line. LOGFILE loads a month's lines
 * into a list sorted by date, finds or adds today's entry as currentLog, and writes the whole list
 * to either the main or the backup file. DRAVALIX_DailyRecord builds the LOGFILE in Start, then in
 * Update reloads when the date changes, saves every 30 seconds, alternating between the two files,
 * and adds a minute of run time every 60 seconds. Its static setters reach the LOGFILE through the
 * instance that ran Start.
 */
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One day's tally. It is parsed from, or written as, a tab-separated line of six fields: date,
/// week name, hh:mm run time, coin count, ticket count and the ticket-per-coin rate.
/// </summary>
public class LOGFORMAT
{
	/// <summary>
	/// Set by coin and ticket changes and by LOGFILE.SetUpdate. DRAVALIX_DailyRecord reads it to
	/// decide whether the 30-second save is due, and clears it after saving.
	/// </summary>
	public bool hadUpdate;
	
    public string date;
    public string week;
    public int runOfTimeHour;
    public int runOfTimeMinute;
    public int coin;
    public int ticket;
    public float outTicketRate; //出票率 = 出票數/出錢數

    /// <summary>
    /// Expects a line that has already passed FormatChecking. The sixth field is ignored and the
    /// rate is recomputed from coin and ticket.
    /// </summary>
    public LOGFORMAT(string log)
    {
        string[] logFormat = log.Split('\t');
		hadUpdate = false;
        date = logFormat[0];
        week = logFormat[1];
        runOfTimeHour = int.Parse(logFormat[2].Split(':')[0]);
        runOfTimeMinute = int.Parse(logFormat[2].Split(':')[1]);
        coin = int.Parse(logFormat[3]);
        ticket = int.Parse(logFormat[4]);

        // Example: 150 tickets over 60 coins gives 2.5. Zero coins gives 0 instead of dividing by
        // zero.
        if (coin > 0)
        {
            outTicketRate = (float)ticket / (float)coin;
        }
        else
        {
            outTicketRate = 0;
        }
    }

    /// <summary>
    /// Starts an empty day with zero counts; this is used when the file has no entry for today.
    /// </summary>
    public LOGFORMAT(string date, string week)
    {
		hadUpdate = false;
        this.date = date;
        this.week = week;
        runOfTimeHour = 0;
        runOfTimeHour = 0;
        coin = 0;
        ticket = 0;
        outTicketRate = 0;
    }
	
	public void ClearUpdateFlag()
	{
		hadUpdate = false;
	}
	
    /// <summary>
    /// Adds i minutes. With the 1 that DRAVALIX_DailyRecord passes once a minute, minute 59 becomes
    /// 0 and the hour goes up by one. It does not set hadUpdate, so that caller calls SetUpdate
    /// itself.
    /// </summary>
    public void AdjRunOfTime(int i)
    {
        runOfTimeMinute = runOfTimeMinute + i;
        if (runOfTimeMinute >= 60)
        {
            runOfTimeMinute = 0;
            runOfTimeHour++;
        }
    }

    /// <summary>
    /// i is added rather than assigned, so callers pass the change. The rate is recomputed each
    /// time so it stays in step with both counts.
    /// </summary>
    public void AdjCoin(int i)
    {
	    hadUpdate = true;
        coin = coin + i;
        if (coin > 0)
        {
            outTicketRate = (float)ticket / (float)coin;
        }
        else
        {
            outTicketRate = 0;
        }
    }

    public void AdjTicket(int i)
    {
	    hadUpdate = true;
        ticket = ticket + i;
        if (coin > 0)
        {
            outTicketRate = (float)ticket / (float)coin;
        }
        else
        {
            outTicketRate = 0;
        }
    }

    public override string ToString()
    {
        string time = string.Format("{0:00}:{1:00}", runOfTimeHour, runOfTimeMinute);
        // The rate is written in invariant culture so it always has a dot, which the floatRegex in
        // FormatChecking needs when the file is read back; for example 2.5 is written as 2.50.
        string strLogFormat = date + "\t" + week + "\t" + time + "\t" + coin + "\t" + ticket + "\t" + outTicketRate.ToString("f2", System.Globalization.CultureInfo.InvariantCulture);

        return strLogFormat;
    }

    /// <summary>
    /// 檢查是否吻合 LOGFORMAT 格式
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    public static bool FormatChecking(string str)
    {
        // Needs exactly six tab-separated fields. Date and week are only checked for being
        // non-empty, and hh and mm only for being digits. Coin and ticket must be digits with no
        // sign, so a line with a negative count is rejected and skipped on reload.
        string[] logFormat = str.Split('\t');
        if (logFormat.Length != 6)
        {
            return false;
        }
        string intRegex = "^\\d+$";
        // The rate needs a dot and digits on both sides, as ToString writes it.
        string floatRegex = "^\\d+\\.\\d+$";

        //log[0]: YYYY-MM-DD
        if (string.IsNullOrEmpty(logFormat[0]))
        {
            return false;
        }

        //log[1]: MON, TUE, WEN...
        if (string.IsNullOrEmpty(logFormat[1]))
        {
            return false;
        }

        //log[2]: hh:mm
        if (!Regex.IsMatch(logFormat[2].Split(':')[0], intRegex))
        {
            return false;
        }

        if (!Regex.IsMatch(logFormat[2].Split(':')[1], intRegex))
        {
            return false;
        }

        //log[3]: out coin
        if (!Regex.IsMatch(logFormat[3], intRegex))
        {
            return false;
        }
		
        //log[4]: out ticket
        if (!Regex.IsMatch(logFormat[4], intRegex))
        {
            return false;
        }

        //log[5]: out ticket rate
        if (!Regex.IsMatch(logFormat[5], floatRegex))
        {
            return false;
        }

        return true;
    }

    public static string GetYearAndMonthByNow()
    {
        int year = DateTime.Now.Year;
        int month = DateTime.Now.Month;
        // The month is zero-padded, so month 3 gives the year followed by -03. This string names
        // the monthly files.
        string dateTimeYM = year + "-" + string.Format("{0:00}", month);

        return dateTimeYM;
    }

    public static string GetDateByNow()
    {
        int year = DateTime.Now.Year;
        int month = DateTime.Now.Month;
        int day = DateTime.Now.Day;
        // Zero-padded year-month-day, so string order matches date order, which the LOGFILE sort
        // and date matching rely on.
        string dateTime = year + "-" + string.Format("{0:00}", month) + "-" + string.Format("{0:00}", day);

        return dateTime;
    }

    public static string GetWeekByNow()
    {
        // DayOfWeek runs from Sunday as 0 to Saturday as 6, so the WeekName setting needs at least
        // seven comma-separated names starting with Sunday.
        int day = Convert.ToInt32(DateTime.Now.DayOfWeek);
        if (DAYOFWEEK == null)
        {
            // Read from the ini file once and cached in DAYOFWEEK for later calls.
            DAYOFWEEK = IniConfig.ReadString("DailyRecord", "WeekName", string.Empty, GlobalSetting.GetConfigReadOnlyPath()).Split(",".ToCharArray());
        }

        return DAYOFWEEK[day];
    }

    private static string[] DAYOFWEEK = null;
}

/// <summary>
/// Holds one month's entries in memory, sorted by date, with currentLog pointing at today's entry.
/// The Adj and flag methods skip a null currentLog, so they do nothing until ReadFile has run.
/// </summary>
public class LOGFILE : IComparer<LOGFORMAT>
{
    private string dirPath;    //路徑
    private string filePaht1;  //檔名
    private string filePath2;  //檔名(備份檔)

    //結構中包含一個陣列
    private List<LOGFORMAT> logList = new List<LOGFORMAT>();
    //目前使用的日誌
    private LOGFORMAT currentLog;

    public LOGFILE(string dirPath, string dateYM)
    {
        this.dirPath = dirPath;
        // dirPath is joined without a separator, so it has to end with one. The backup name
        // differs from the main name only by the Backup suffix.
        filePaht1 = dirPath + "DRAVALIX_Counter_EachDay_Coins_" + dateYM + ".txt";
        filePath2 = dirPath + "DRAVALIX_Counter_EachDay_Coins_" + dateYM + "Backup.txt";
    }

    public void ReadFile()
    {
        string file1 = filePaht1;
        string file2 = filePath2;

        //先從 file1 讀取紀錄檔
        FileStream fs = null;
        if (File.Exists(file1))
        {
            fs = new FileStream(file1, FileMode.Open);
        }
        if ((fs != null) && (fs.Length > 0))
        {
            StreamReader sr = new StreamReader(fs, Encoding.UTF8);
            string str1 = sr.ReadToEnd();
            // The whole main file is read first. If it contains no dash or no colon anywhere, it
            // is closed and treated as missing, so the backup is tried instead.
            if (!str1.Contains("-") || !str1.Contains(":"))
            {
                //檔案內容亂碼，重新製作
                sr.Close();
                fs.Close();
                fs = null;
            }
        }
        //1. 如果 file1 不存在，則嘗試讀取 file2
        //2. 如果 file1 資料長度為 0，則嘗試讀取 file2
        //3. 讀取 file2 後如果讀取出來的資料長度為 0 還是會繼續產生一行空白資料
        if ((fs == null) && File.Exists(file2))
        {
            // The backup is used when the main file is missing or was rejected above.
            fs = new FileStream(file2, FileMode.Open);
        }
        else if ((fs != null) && (fs.Length <= 0) && File.Exists(file2))
        {
            // The main file exists but is empty, so it is swapped for the backup.
            fs.Close();
            fs = new FileStream(file2, FileMode.Open);
        }
        //開始讀取內容
        if ((fs != null) && (fs.Length > 0))
        {
            // Rewinds because the check above read the main stream to its end.
            fs.Seek(0, SeekOrigin.Begin);
            StreamReader sr = new StreamReader(fs, Encoding.UTF8);
            string str1 = sr.ReadLine();
            // Only the first line is checked for a dash and a colon. Reading then stops at the end
            // or at the first blank line, and lines that fail FormatChecking are skipped.
            if (str1.Contains("-") && str1.Contains(":"))
            {
                while ((str1 != null) && (str1 != string.Empty))
                {
                    if (LOGFORMAT.FormatChecking(str1))
                    {
                        logList.Add(new LOGFORMAT(str1));
                    }
                    str1 = sr.ReadLine();
                }
            }
            sr.Close();
            fs.Close();
        }
        else if (fs != null)
        {
            fs.Close();
        }

        // Today's entry is found or added after loading, so currentLog is set even when neither
        // file existed.
        currentLog = FindExistsOrCreateNewLog(LOGFORMAT.GetDateByNow());
    }

    /// <summary>
    /// Overwrites the backup file when isBak is true, otherwise the main file, with the whole list.
    /// The folder is created first if needed.
    /// </summary>
    public void WriteFile(bool isBak)
    {
        string file = isBak ? filePath2 : filePaht1;
        
        if (!Directory.Exists(dirPath))
        {
            Directory.CreateDirectory(dirPath);
        }

        SaveFile(file, logList);
    }
	
	/// <summary>
	/// A linear search by exact date string. A new entry always takes today's date and week name
	/// rather than the argument; every caller passes today's date. Sorting afterwards keeps the
	/// file in date order.
	/// </summary>
	private LOGFORMAT FindExistsOrCreateNewLog(string date)
	{
        //找出是否有此日期的紀錄
        foreach (LOGFORMAT log in logList)
        {
            if (log.date == date)
            {
                return log;
            }
        }

        //還沒有今天的紀錄，則增加一項 new LOGFORMAT
        LOGFORMAT log2 = new LOGFORMAT(LOGFORMAT.GetDateByNow(), LOGFORMAT.GetWeekByNow());
        logList.Add(log2);

        //排序
        logList.Sort(this);
        return log2;
	}
	
    private void SaveFile(string path, List<LOGFORMAT> logList)
    {
        StreamWriter Writer = new StreamWriter(path);
        foreach (LOGFORMAT log1 in logList)
        {
            Writer.WriteLine(log1.ToString());
        }

        Writer.Close();
    }
	
	public bool HaveUpdate()
	{
	    if (currentLog != null && currentLog.hadUpdate)
		{
		    return true;
		}
		
		return false;
	}
	
	public void SetUpdate()
	{
	    if (currentLog != null)
		{
		    currentLog.hadUpdate = true;
		}
	}
	
	public void ClearLogUpdateFlag()
	{
		if (currentLog != null)
		{
	        currentLog.ClearUpdateFlag();
		}
	}
	
    public void AdjModifyCurrentLogRunOfTime(int i)
    {
        if (currentLog != null)
        {
            currentLog.AdjRunOfTime(i);
        }
    }

    public void AdjModifyCurrentLogCoin(int i)
    {
        if (currentLog != null)
        {
            currentLog.AdjCoin(i);
        }
    }

    public void AdjModifyCurrentLogTicket(int i)
    {
        if (currentLog != null)
        {
            currentLog.AdjTicket(i);
        }
    }

    /// <summary>
    /// Leaves only a fresh zero entry for today and writes it to both files, so the month's earlier
    /// days are gone from disk as well.
    /// </summary>
    public void ClearLog()
    {
        logList.Clear();
		currentLog = FindExistsOrCreateNewLog(LOGFORMAT.GetDateByNow());
		
        WriteFile(false);
        WriteFile(true);
    }
	
	/// <summary>
	/// Returns false when there is no current entry, which Update treats the same as a new day.
	/// </summary>
	public bool MatchCurrentLogDate(string date)
	{
		if (currentLog != null)
		{
		    return currentLog.date == date ? true : false;
        }
		
		return false;
	}

    // IComparer 實作
    public int Compare(LOGFORMAT o1, LOGFORMAT o2)
    {
		return o1.date.CompareTo(o2.date);
    }
}

/// <summary>
/// The static instantiate holds whichever instance ran Start last, and the static setters act only
/// on that one.
/// </summary>
public class DRAVALIX_DailyRecord : MonoBehaviour
{
	static DRAVALIX_DailyRecord instantiate;
    private LOGFILE logFile;
    public float timeUpdateBySeconds;
    public float timeUpdateByMinute;
	private bool bSaveBak;
	
    void Start()
    {
		instantiate = this;
        GAMELOGPATH = GlobalSetting.strSettingPath;
        logFile = new LOGFILE(GAMELOGPATH, LOGFORMAT.GetYearAndMonthByNow());
        // Both files are rewritten right after reading so that they match, including today's entry
        // if it was just added.
        logFile.ReadFile();
        logFile.WriteFile(false);
        logFile.WriteFile(true);
    }

	// 自動檢查日期，如果換日了則應該新增一筆檔案紀錄
	// 先儲存、再讀取新檔。
    void Update()
    {
	    // check datetime is Crossing day. writeFile & readFile again.
        if (logFile != null && logFile.MatchCurrentLogDate(LOGFORMAT.GetDateByNow()) == false)
		{
		    // save current logList to exists .txt
		    logFile.WriteFile(false);
		    logFile.WriteFile(true);
		
		    // 重新實作物件 & 建構子
            logFile = new LOGFILE(GAMELOGPATH, LOGFORMAT.GetYearAndMonthByNow());
            // A new LOGFILE is built from the current year-month, so crossing into a new month
            // starts new files. Within a month the same files are read back and today's entry is
            // added. The previous day's data was saved just above, so it is kept.
            logFile.ReadFile();
            logFile.WriteFile(false);
            logFile.WriteFile(true);
		}

        // Every 30 seconds a save runs if today's entry changed or bSaveBak is set. Example: after
        // a change the main file is saved and bSaveBak turns true; 30 seconds later the backup is
        // saved even with no new change, and bSaveBak turns false again.
        timeUpdateBySeconds += Time.deltaTime;
        if (logFile != null && (logFile.HaveUpdate() || bSaveBak) && timeUpdateBySeconds >= 30)
        {
            logFile.WriteFile(bSaveBak);
            logFile.ClearLogUpdateFlag();
            timeUpdateBySeconds = 0;
			bSaveBak = !bSaveBak;
        }

        timeUpdateByMinute += Time.deltaTime;
        if (logFile != null && timeUpdateByMinute >= 60)
        {
            // Each 60 seconds of frame time adds one run-time minute and marks the entry changed,
            // so the next 30-second save writes it.
            logFile.AdjModifyCurrentLogRunOfTime(1);
			logFile.SetUpdate();
            timeUpdateByMinute = 0;
        }
    }

    public LOGFILE GetCurrnetLogFile()
    {
        return logFile;
    }

    /// <summary>
    /// Adds c, which may be negative, to today's coin count. It does nothing until some instance
    /// has run Start.
    /// </summary>
    public static void SetCoin(int c)
    {
        if (instantiate != null)
        {
            instantiate.GetCurrnetLogFile().AdjModifyCurrentLogCoin(c);
        }
    }

    public static void SetTicket(int t)
    {
        if (instantiate != null)
        {
            instantiate.GetCurrnetLogFile().AdjModifyCurrentLogTicket(t);
        }
    }

    /// <summary>
    /// Wipes the month's history in memory and on disk through LOGFILE.ClearLog.
    /// </summary>
    public static void SetClearLog()
    {
        if (instantiate != null)
        {
            instantiate.GetCurrnetLogFile().ClearLog();
        }
    }
	
    /// <summary>
    /// Taken from GlobalSetting.strSettingPath in Start and reused for every LOGFILE, so it has to
    /// end with a path separator.
    /// </summary>
    private static string GAMELOGPATH = null;
}
