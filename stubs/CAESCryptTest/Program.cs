// Stand-in for BeatLIB/CAESCryptTest.exe, the crypt tool that BeatCryptCmd runs:
//   encrypt <key> <text> / decrypt <key> <text>  AES of winEVVORIOEx.LIB.Crypto
//   base64Decode <text> ""                       the decoded text
//   decryptBase64 <folder> <file>                decodes <folder>\<file> (joined as its caller joins it)
//                                                into <file>.xml in <folder>, prints that path
using System;
using System.IO;
using System.Text;
using winEVVORIOEx.LIB;

static class Program
{
    static int Main(string[] args)
    {
        try
        {
            switch (args[0])
            {
                case "encrypt":
                    Console.Write(Crypto.AESEncrypt128(args[1], args[2]));
                    break;
                case "decrypt":
                    Console.Write(Crypto.AESDecrypt128(args[1], args[2]));
                    break;
                case "base64Decode":
                    Console.Write(Encoding.UTF8.GetString(Convert.FromBase64String(args[1])));
                    break;
                case "decryptBase64":
                    string xmlPath = Path.Combine(args[1], args[2] + ".xml");
                    File.WriteAllBytes(xmlPath, Convert.FromBase64String(File.ReadAllText(args[1] + "\\" + args[2])));
                    Console.Write(xmlPath);
                    break;
                default:
                    return 1;
            }
        }
        catch (Exception e)
        {
            Console.Error.WriteLine(e.Message);
            return 1;
        }
        return 0;
    }
}
