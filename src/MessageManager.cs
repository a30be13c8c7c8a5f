/*
 * A frame-stamped message board reached through one shared instance. Senders append a named
 * message with an optional target object and an integer value. Callers poll for it with
 * WaitMessage, and reading never removes a message, so several callers can see the same one.
 * Update advances a counter that decides when each message becomes visible and when it is dropped.
 */
using UnityEngine;
using System.Collections;

public class MessageManager : MonoBehaviour
{
	public static MessageManager	instance;

	private int						iFrames;			// 現在のゲーム実行経過中のフレーム数
	struct msgStruct
	{
		public string				mName;				// 名前

		public int					mFrame;				// 入力された時のフレーム数

		public GameObject			mObj;				// 対象GameObject

        public int                  iValue;             // 値
	}
	private ArrayList				msgList = new ArrayList();	// メッセージリスト
	
	//------------------------------------------------
	// メッセージ送信
	//------------------------------------------------
	public void SendMessage(string msg, GameObject go = null)
	{
		msgStruct mmsg;
		mmsg.mName	= msg;
		mmsg.mFrame	= iFrames;
		mmsg.mObj	= go;
        // Without an explicit value a message carries 1.
        mmsg.iValue = 1;
		msgList.Add(mmsg);
	}

    public void SendMessage(string msg, GameObject go , int iValuex)
    {
        msgStruct mmsg;
        mmsg.mName  = msg;
        mmsg.mFrame = iFrames;
        mmsg.mObj   = go;
        mmsg.iValue = iValuex;
        msgList.Add(mmsg);
    }

    public void SendMessage(string msg, int iValue)
    {
        msgStruct mmsg;
        mmsg.mName = msg;
        mmsg.mFrame = iFrames;
        mmsg.mObj = null;
        mmsg.iValue = iValue;
        msgList.Add(mmsg);
    }
	
	//------------------------------------------------
	// 指定するメッセージがあるかどうかをチェック
	//------------------------------------------------
    public bool WaitMessage(string msg, GameObject dst )
    {
        for (int i = 0; i < msgList.Count; i++)
        {
            msgStruct mmsg = (msgStruct)msgList[i];

            // A message stamped with the current count is skipped, so it is never seen in the same
            // step it was sent. The first match in send order wins.
            if (mmsg.mName == msg && mmsg.mFrame != iFrames)
            {
                // A null dst matches any target; otherwise only messages sent to that exact object
                // match.
                if (dst == null || mmsg.mObj == dst)
                {
                    return true;
                }
            }
        }

        return false;
    }

    public bool WaitMessage(string msg, GameObject dst , out int iValue)
    {
        for (int i = 0; i < msgList.Count; i++)
        {
            msgStruct mmsg = (msgStruct)msgList[i];

            if (mmsg.mName == msg && mmsg.mFrame != iFrames )
            {
                if (dst == null || mmsg.mObj == dst)
                {
                    iValue = mmsg.iValue;
                    return true;
                }
            }
        }
        // -1 signals that nothing matched.
        iValue = -1;
        return false;
    }

    public bool WaitMessage(string msg)
    {
        return WaitMessage(msg, null);
    }

    public bool WaitMessage(string msg,out int iValue )
    {
        for (int i = 0; i < msgList.Count; i++)
        {
            msgStruct mmsg = (msgStruct)msgList[i];

            // Unlike WaitMessage(msg), this overload matches only messages sent with no target
            // object.
            if (mmsg.mName == msg && mmsg.mFrame != iFrames && mmsg.mObj == null )
            {
                iValue = mmsg.iValue;
                return true;
            }
        }
        iValue = -1;
        return false;
    }

	//------------------------------------------------
	// 初期化
	//------------------------------------------------
	void Awake()
	{
		// インスタンスを作る
		if( instance == null )
		{
			// The first instance becomes the shared one, and later copies destroy their
			// GameObject.
			instance = this;
		}
		else
		{
			// 同じものを削除
			Destroy(gameObject);
		}
		
		// 削除しない設定
		DontDestroyOnLoad(this);

		// フレーム数を初期化
		iFrames = 0;
	}
	
	//------------------------------------------------
	// 更新(前フレーム以前のメッセージの削除)
	//------------------------------------------------
	void Update ()
	{
		//---------------
		// メッセージの検索
		//---------------
		for (int i = 0; i < msgList.Count; i++)
		{
			msgStruct mmsg = (msgStruct)msgList[i];

			// Trace: a message sent while iFrames is 5 is kept by the next Update, which raises
			// the count to 6 and makes it visible. The Update after that removes it.
			if (mmsg.mFrame != iFrames)
			{
				// 今フレームのメッセージでない場合
				msgList.RemoveAt(i);
				// このループ内で削除された分
				i--;
			}
		}

		// フレーム更新
		iFrames++;
	}
}
