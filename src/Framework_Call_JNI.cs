/*
 * Static platform helpers for the player. Outside the editor, ResetPlayer starts a tool from the
 * settings folder, passes it the full path of the running executable, and then quits. RebootPC
 * goes through StartAPK with a fixed package and activity name.
 */
using UnityEngine;
using System.Diagnostics;

public class Framework_Call_JNI : MonoBehaviour
{
    public Framework_Call_JNI()
    {


    }


	public static int USB_Write(byte[] buffer, int offset, int count)
	{
		return 1;
	}
	
	public static int USB_Read(byte[] buffer, int iOffset, int iCount)
	{
		return 0;		
	}

    public static void ResetPlayer()
    {
        
		// In the editor this does nothing, so an editor session is never quit.
		if (!Application.isEditor)
		{
			
			  // The argument is the directory string followed directly by the process name plus
			  // ".exe". For example, "D:/Run/" and process "Game" give "D:/Run/Game.exe", so
			  // strExeCurDirectory must end with a separator.
			  Process.Start(GlobalSetting.strSettingPath+"tools/MakeAlive.exe", GlobalSetting.strExeCurDirectory+System.Diagnostics.Process.GetCurrentProcess().ProcessName + ".exe");

              Application.Quit();

 		} 
    }

   
  
	public static void SetLocalTime(int year,int month,int day,int hour,int minute,int second)
	{
	}

	public static void StartAPK(string strPackage,string strActivity)
	{
	}
	
	 
	public static void RebootPC()
	{
		StartAPK("com.example.power", "com.example.power.RebootActivity");
	}

    
	public static string getCpuName()
	{
		return string.Empty;
    }
	
	public static string getOs()
	{
		return string.Empty;
	}
	
	public static string getProuduct()
	{
		return string.Empty;
	}
	
	public static string getTotalMemory2()
	{
		return string.Empty;
	}
	
	
    void Start()
    {
       
    }
    void OnDestroy()
    {
       
    }
}
