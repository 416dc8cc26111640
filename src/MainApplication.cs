/*
 * Runs as a command-line license helper: it reads ten positional arguments into static fields,
 * then takes one action chosen by the first argument. /SET saves the user name, ID, password
 * length and a hashed password under the current user's registry through basOpeReg. /IN, /CHK and
 * /OUT pass the parsed fields to g_WebLicense, and /YMD writes the dates it returns to a file. The
 * result is reported only through the process exit code: a value computed from ProgramCode on
 * success, its negative on failure, and 0 for bad arguments or an unknown command.
 */
using System;
using System.Windows.Forms;
using System.IO;
using AECLicense;

class MainApplication{

    //コマンドライン引数
    public static string g_Command;
    public static int ProgramNum;
    public static int ProgramCode;
    public static string g_SerialNo;
    public static string g_UserID;
    public static string g_UserPass;
    public static string g_UserName;
    public static int g_PDC;
    public static int g_MsgFlag;
    /// <summary>
    /// This default is replaced in every run that gets past the argument check, because argument 5
    /// always overwrites it.
    /// </summary>
    public static string g_PassName = "WENK4";

    /// <summary>
    /// LMDate, TDDate and g_ModeFlag are filled only by the /YMD branch, through ref parameters of
    /// g_WebLicense.ymd.
    /// </summary>
    public static string LMDate;
    public static string TDDate;
    public static int g_ModeFlag;

   public static Class1 g_WebLicense = new Class1();

    public static void Main(){

        // The count includes the executable path at index 0, so 11 means exactly ten user
        // arguments.
        int ArgCnt = Environment.GetCommandLineArgs().Length;

        if (ArgCnt != 11)
        {
            MessageBox.Show("* コマンドライン引数の数(" + ArgCnt + ")が違います");
            Environment.Exit(0);
        }

        // The loop starts at 1 to skip the executable path. Each index maps to one field, and
        // indexes 2, 4, 9 and 10 must parse as integers.
        for (int i = 1; i < ArgCnt; i++)
        {
            string s2 = Environment.GetCommandLineArgs()[i];

            try
            {
                if (i == 1)
                {
                    g_Command = s2;
                }
                if (i == 2)
                {
                    ProgramCode = Convert.ToInt32(s2);
                }
                if (i == 3)
                {
                    g_SerialNo = s2;
                }
                if (i == 4)
                {
                    ProgramNum = Convert.ToInt32(s2);
                }
                if (i == 5)
                {
                    g_PassName = s2;
                }
                if (i == 6)
                {
                    g_UserName = s2;
                }
                if (i == 7)
                {
                    g_UserID = s2;
                }
                if (i == 8)
                {
                    g_UserPass = s2;
                }
                if (i == 9)
                {
                    g_PDC = Convert.ToInt32(s2);
                }
                if (i == 10)
                {
                    g_MsgFlag = Convert.ToInt32(s2);
                }
            }
            catch
            {
                // This message is shown whatever g_MsgFlag is, because that flag may not have been
                // parsed yet. Exit code 0 sets argument errors apart from the computed success and
                // failure codes.
                MessageBox.Show("* コマンドライン引数(" + i + ":" + s2 + ")が取得できません");
                Environment.Exit(0);
            }
        }

        if (g_Command == "/SET")
        {
            // A password made of exactly g_PDC asterisks counts as the masked placeholder, and the
            // already stored hash is kept. For example, with g_PDC 6 and password "******", PKEY
            // is read back unchanged.
            string stars;
            stars = new string('*', g_PDC);
            if (g_UserPass != stars)
            {
                // The plain length is stored so that a later /SET can recognise the masked form of
                // this password.
                g_PDC = g_UserPass.Length;
                g_UserPass = g_WebLicense.getMd5Hash(g_UserPass);
            }
            else
            {
                // GetRegValue returns an empty string if the key cannot be read, and that empty
                // string is then written back as PKEY.
                g_UserPass = basOpeReg.GetRegValue("Software\\AEC Applications\\AECLicense", "PKEY");
            }
            // Values are written in the order NAME, UID, PDC, PKEY. The first failure exits at
            // once, and the values already written stay in the registry.
            if (!basOpeReg.SetRegValue("Software\\AEC Applications\\AECLicense", "NAME", g_UserName))
            {
                if (g_MsgFlag == 1)
                {
                    MessageBox.Show("* レジストリに登録できませんでした");
                }
                // Failure code, worked through: with ProgramCode 21, 21/3 = 7 and 21/7 = 3 under
                // integer division, 7+3+128 = 138, 138 % 127 = 11, and 11+1 = 12, so the process
                // exits with -12. For a non-negative ProgramCode the magnitude is always between 1
                // and 127.
                Environment.Exit(-((ProgramCode / 3 + ProgramCode / 7 + 128) % 127 + 1));
            }
            if (!basOpeReg.SetRegValue("Software\\AEC Applications\\AECLicense", "UID", g_UserID))
            {
                if (g_MsgFlag == 1)
                {
                    MessageBox.Show("* レジストリに登録できませんでした");
                }
                Environment.Exit(-((ProgramCode / 3 + ProgramCode / 7 + 128) % 127 + 1));
            }
            if (!basOpeReg.SetRegWORD("Software\\AEC Applications\\AECLicense", "PDC", g_PDC))
            {
                if (g_MsgFlag == 1)
                {
                    MessageBox.Show("* レジストリに登録できませんでした");
                }
                Environment.Exit(-((ProgramCode / 3 + ProgramCode / 7 + 128) % 127 + 1));
            }
            if (!basOpeReg.SetRegValue("Software\\AEC Applications\\AECLicense", "PKEY", g_UserPass))
            {
                if (g_MsgFlag == 1)
                {
                    MessageBox.Show("* レジストリに登録できませんでした");
                }
                Environment.Exit(-((ProgramCode / 3 + ProgramCode / 7 + 128) % 127 + 1));
            }

            // All four writes succeeded, so the process exits with the positive form of the same
            // code.
            Environment.Exit(((ProgramCode / 3 + ProgramCode / 7 + 128) % 127 + 1));
        }
        else if (g_Command == "/IN")
        {
            int ret;

            // Only this call receives g_MsgFlag. A return of 0 or below counts as failure.
            ret = g_WebLicense.login(ProgramNum, g_PassName, g_SerialNo, g_UserID, g_UserPass, g_UserName, g_MsgFlag);
            if (ret > 0)
            {
                Environment.Exit(((ProgramCode / 3 + ProgramCode / 7 + 128) % 127 + 1));
            }
            else
            {
                if (g_MsgFlag == 1)
                {
                    MessageBox.Show("* ログインに失敗しました");
                }
                Environment.Exit(-((ProgramCode / 3 + ProgramCode / 7 + 128) % 127 + 1));
            }
        }
        else if (g_Command == "/CHK")
        {
            int ret;

            ret = g_WebLicense.LCheck(ProgramNum, g_PassName, g_SerialNo, g_UserID, g_UserPass, g_UserName);
            if (ret > 0)
            {
                Environment.Exit(((ProgramCode / 3 + ProgramCode / 7 + 128) % 127 + 1));
            }
            else
            {
                if (g_MsgFlag == 1)
                {
                    MessageBox.Show("* 認証に失敗しました");
                }
                Environment.Exit(-((ProgramCode / 3 + ProgramCode / 7 + 128) % 127 + 1));
            }
        }
        else if (g_Command == "/OUT")
        {

            int ret;
             
            ret = g_WebLicense.logout(ProgramNum, g_PassName, g_SerialNo, g_UserID, g_UserPass, g_UserName);
            if (ret > 0)
            {
                Environment.Exit(((ProgramCode / 3 + ProgramCode / 7 + 128) % 127 + 1));
            }
            else
            {
                if (g_MsgFlag == 1)
                {
                    MessageBox.Show("* ログアウトに失敗しました");
                }
                Environment.Exit(-((ProgramCode / 3 + ProgramCode / 7 + 128) % 127 + 1));
            }
        }
        else if (g_Command == "/YMD")
        {

            bool result;

            // The dates and the mode flag are filled in by reference only on this call.
            result = g_WebLicense.ymd(ProgramNum, g_PassName, g_SerialNo, g_UserID, g_UserPass, g_UserName, ref LMDate, ref TDDate, ref g_ModeFlag);
            if (result)
            {
                // The file is created in the current working directory and overwritten each time,
                // using Shift_JIS. It holds three lines: mode flag, LMDate, TDDate.
                StreamWriter sw = new StreamWriter(@"exdmsg.txt", false, System.Text.Encoding.GetEncoding("Shift_JIS"));
                sw.WriteLine(g_ModeFlag);
                sw.WriteLine(LMDate);
                sw.WriteLine(TDDate);
                sw.Close();
                Environment.Exit(((ProgramCode / 3 + ProgramCode / 7 + 128) % 127 + 1));
            }
            else
            {
                // Unlike the other commands, a /YMD failure shows no message even when g_MsgFlag
                // is 1.
                Environment.Exit(-((ProgramCode / 3 + ProgramCode / 7 + 128) % 127 + 1));
            }

        }
        else
        {
            // An unrecognised command exits with 0, the same as an argument error, not with a
            // computed code.
            if (g_MsgFlag == 1)
            {
                MessageBox.Show("* コマンド(" + g_Command + ")が正しくありません");
            }
            Environment.Exit(0);
        }
    }
}
