using System.Security.Cryptography;
using System.Text;

namespace tManager
{
    /// <summary>
    /// Encodes the password stored in TMUSER.INI; the result is upper-case hex, so it compares
    /// equal after ToUpper.
    /// </summary>
    public static class Kodierung
    {
        public static string Encrypt(string cText)
        {
            using (SHA256 sha = SHA256.Create())
            {
                StringBuilder sb = new StringBuilder();
                foreach (byte b in sha.ComputeHash(Encoding.UTF8.GetBytes(cText)))
                    sb.Append(b.ToString("X2"));
                return sb.ToString();
            }
        }
    }
}
