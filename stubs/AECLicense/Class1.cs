// スタブ: メーカーのライセンスライブラリ AECLicense (Web ライセンスサーバーのクライアント) の代わり。
// どのレジストリにも無いため、MainApplication.cs が呼ぶメンバーだけを持つ。
// getMd5Hash は本当に MD5 を計算する。ライセンスサーバーの応答 (login, LCheck, logout, ymd) は常に拒否する。
using System.Security.Cryptography;
using System.Text;

namespace AECLicense
{
    /// <summary>
    /// Hashes UTF-8 text with MD5 in getMd5Hash; login, LCheck and logout ignore every argument and
    /// return 0, and ymd returns false without changing its ref arguments.
    /// </summary>
    public class Class1
    {
        // 文字列の MD5 を小文字 16 進 32 桁で返す
        public string getMd5Hash(string input)
        {
            StringBuilder sb = new StringBuilder();
            using (MD5 md5 = MD5.Create())
            {
                foreach (byte b in md5.ComputeHash(Encoding.UTF8.GetBytes(input)))
                {
                    sb.Append(b.ToString("x2"));
                }
            }
            return sb.ToString();
        }

        public int login(int programNum, string passName, string serialNo, string userID, string userPass, string userName, int msgFlag)
        {
            return 0;
        }

        public int LCheck(int programNum, string passName, string serialNo, string userID, string userPass, string userName)
        {
            return 0;
        }

        public int logout(int programNum, string passName, string serialNo, string userID, string userPass, string userName)
        {
            return 0;
        }

        public bool ymd(int programNum, string passName, string serialNo, string userID, string userPass, string userName, ref string lmDate, ref string tdDate, ref int modeFlag)
        {
            return false;
        }
    }
}
