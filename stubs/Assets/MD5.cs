// Stand-in for the MD5 helper script the game uses to sign leaderboard scores: the MD5 of the UTF-8 text as
// lower-case hex.
using System.Text;

public class MD5 {
	public static string Md5Sum(string strToEncrypt) {
		byte[] bytes = new UTF8Encoding().GetBytes(strToEncrypt);
		byte[] hash = System.Security.Cryptography.MD5.HashData(bytes);
		StringBuilder sb = new StringBuilder();
		foreach (byte b in hash)
			sb.Append(b.ToString("x2"));
		return sb.ToString();
	}
}
