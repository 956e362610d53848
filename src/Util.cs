/*
 * Computes a file's MD5 hash as a lowercase hex string, the same way HotFix.md5file does.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

public class Util
{
    /// <summary>
    /// 返回md5
    /// </summary>
    /// <param name="file"></param>
    /// <returns></returns>
    public static string md5file(string file)
    {
        try
        {
            // Hashes the whole file read-only; each byte becomes two lowercase hex digits, giving
            // 32 characters.
            FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read);
            System.Security.Cryptography.MD5 md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
            byte[] retVal = md5.ComputeHash(fs);
            fs.Close();

            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < retVal.Length; i++)
            {
                sb.Append(retVal[i].ToString("x2"));
            }
            return sb.ToString();
        }
        catch (Exception ex)
        {
            // Failures are rethrown as a plain Exception that carries only the message.
            throw new Exception("md5file() fail, error:" + ex.Message);
        }
    }
}
