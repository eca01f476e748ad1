using UnityEngine;
using System.Security.Cryptography;
using System.Text;

public static class Cryptography
{
    private static byte[] privateRSAKeyInfo;
    private static byte[] publicRSAKeyInfo;

    public static void GenerateKey()
    {
        using (RSACryptoServiceProvider RSA = new RSACryptoServiceProvider(2048))
        {
            publicRSAKeyInfo = RSA.ExportCspBlob(false);
            privateRSAKeyInfo = RSA.ExportCspBlob(true);
        }
    }

    public static byte[] TryEncrypt(string data, bool DoOAEPPadding)
    {
        UnicodeEncoding ByteConverter = new UnicodeEncoding();
        byte[] DataToEncrypt = ByteConverter.GetBytes(data);
        return Encrypt(DataToEncrypt, publicRSAKeyInfo, DoOAEPPadding);
    }

    public static string TryDecrypt(byte[] data, bool DoOAEPPadding)
    {
        return Decrypt(data, privateRSAKeyInfo, DoOAEPPadding);
    }

    static byte[] Encrypt(byte[] dataToEncrypt, byte[] RSAKey, bool DoOAEPPadding)
    {
        try
        {
            byte[] encryptedData;
            //Create a new instance of RSACryptoServiceProvider.
            using (RSACryptoServiceProvider RSA = new RSACryptoServiceProvider(2048))
            {

                //Import the RSA Key information. This only needs
                //toinclude the public key information.
                RSA.ImportCspBlob(RSAKey);

                //Encrypt the passed byte array and specify OAEP padding.  
                //OAEP padding is only available on Microsoft Windows XP or
                //later.  
                encryptedData = RSA.Encrypt(dataToEncrypt, DoOAEPPadding);
            }
            return encryptedData;
        }
        catch (CryptographicException)
        {
            return null;
        }

    }
    static string Decrypt(byte[] dataToDecrypt, byte[] RSAKey, bool DoOAEPPadding)
    {
        try
        {
            byte[] decryptedData;
            //Create a new instance of RSACryptoServiceProvider.
            using (RSACryptoServiceProvider RSA = new RSACryptoServiceProvider(2048))
            {
                //Import the RSA Key information. This needs
                //to include the private key information.
                RSA.ImportCspBlob(RSAKey);

                //Decrypt the passed byte array and specify OAEP padding.  
                //OAEP padding is only available on Microsoft Windows XP or
                //later.  
                decryptedData = RSA.Decrypt(dataToDecrypt, DoOAEPPadding);
            }
            UnicodeEncoding ByteConverter = new UnicodeEncoding();
            return ByteConverter.GetString(decryptedData);
        }
        catch (CryptographicException)
        {
            return null;
        }

    }
}
