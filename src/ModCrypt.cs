/*
 * Decrypts a Base64 licence file kept beside the executable into a day-month-year expiry string,
 * then checks that date against today. CheckLicence is the entry point. It calls InitCrypt before
 * Decrypt, because Decrypt depends on the shared enc and decryptor fields that InitCrypt sets.
 * Today's date comes from a web page when one can be read, and from the local clock otherwise.
 * Every failure path returns false, and most of them show a message box.
 */
using System;
using System.Text;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.Security.Cryptography;
using System.IO;
using System.Windows.Forms;
using System.Net;
using HtmlAgilityPack;
using HtmlDocument = HtmlAgilityPack.HtmlDocument;
namespace EtsyHeart {
    internal static class ModCrypt {
        /// <summary>
        /// Holds the decrypted licence text after CheckLicence runs. It is empty when decryption
        /// fails and null before any check.
        /// </summary>
        public static string LicString;
        /// <summary>
        /// Built from the startup folder, so the licence file must sit in the same directory as the
        /// executable.
        /// </summary>
        private static String CryptFile = Application.StartupPath + "\\EtsyHeart.lic";

        private static UTF8Encoding enc;
        private static ICryptoTransform encryptor;
        private static ICryptoTransform decryptor;

        private static void InitCrypt() {
            // placeholder: supply the real 32-byte key
            byte[] key = new byte[32];

            byte[] IV = { 234, 12, 52, 44, 214, 222, 200, 109, 2, 98, 45, 76, 88, 53, 23, 78 };

            //these are our cryptography objects
            RijndaelManaged RMCrypto = new RijndaelManaged();
            // CBC mode uses the 16-byte IV above. Padding is left at the class default, PKCS7.
            RMCrypto.Mode = CipherMode.CBC;

            enc = new UTF8Encoding();
            encryptor = RMCrypto.CreateEncryptor(key, IV);
            decryptor = RMCrypto.CreateDecryptor(key, IV);
        }

        /// <summary>
        /// Base64-decodes the input, streams it through decryptor and decodes the result as UTF-8.
        /// Any exception, such as bad Base64 or bad padding, yields "", which CheckLicence reports
        /// as a corrupt file.
        /// </summary>
        private static String Decrypt(object CryptString) {
            String functioreturnvalue = default(String);
            try {
                byte[] result = null;
                byte[] b = Convert.FromBase64String(Microsoft.VisualBasic.CompilerServices.Conversions.ToString(CryptString));
                int count = default(int);
                MemoryStream MStream = new MemoryStream(b);
                CryptoStream CStream = new CryptoStream(MStream, decryptor, CryptoStreamMode.Read);
                // After padding is removed the plaintext is never longer than the ciphertext, so
                // this buffer can hold it; count marks how much of the buffer is real text.
                result = new byte[b.Length + 1];

                //read out the result
                count = CStream.Read(result, 0, result.Length);

                //cleanup our streams
                MStream.Close();
                CStream.Close();

                //return our string
                functioreturnvalue = enc.GetString(result, 0, count);
            } catch (Exception ex) {
                functioreturnvalue = "";
            }
            return functioreturnvalue;
        }

        public static bool CheckLicence() {
            bool functioreturnvalue = false;
            try {
                DateTime ld = default(DateTime);
                string[] Lics = null;
                DateTime td = default(DateTime);

                if (!My.MyProject.Computer.FileSystem.FileExists(CryptFile)) {
                    Interaction.MsgBox("Licence file missing", MsgBoxStyle.OkOnly, null);
                } else {
                    // Initialize our cryption object
                    InitCrypt();
                    LicString = Decrypt(My.MyProject.Computer.FileSystem.ReadAllText(CryptFile, System.Text.Encoding.Default));
                    if (LicString == "") {
                        Interaction.MsgBox("Your licence file is corrupt!", MsgBoxStyle.OkOnly, null);
                    } else {
                        try {
                            // Fields are read as day, month and year from Lics[0], Lics[1] and
                            // Lics[2]. Fewer than three fields, non-numeric parts or an impossible
                            // date throw into the empty catch below, so the method returns false
                            // with no message.
                            Lics = LicString.Split('-');
                            ld = new DateTime(
                                Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(Lics[2]),
                                Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(Lics[1]),
                                Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(Lics[0]));
                            td = GetTodaysDate();
                            // A return of zero passes, so a licence stays valid on its expiry day
                            // itself.
                            if (DateTime.Compare(ld, td.Date) >= 0) functioreturnvalue = true;
                            else Interaction.MsgBox("Your licence has expired", MsgBoxStyle.OkOnly, null);
                        } catch (Exception ex) {
                        }
                    }
                }
            } catch (Exception ex) {
                Interaction.MsgBox("Your licence is not valid", MsgBoxStyle.OkOnly, null);
            }
            return functioreturnvalue;
        }

        /// <summary>
        /// Falls back to the local date if the download fails, the element is absent, or its text
        /// does not parse. DateTime.Parse uses the current culture.
        /// </summary>
        private static DateTime GetTodaysDate() {
            DateTime td = DateAndTime.Now.Date;

            HtmlWeb hw = new HtmlWeb();
            WebClient wc = new WebClient();
            // Asks for English content, because the scraped text must parse as a date.
            wc.Headers.Add("Accept-Language", "en,en-GB;q=0.8");
            // download / read the html page data into the string
            try {
                var source = (wc.DownloadString("http://www.timeanddate.com/"));
                // then read the html data into html document
                HtmlDocument htmlDoc = new HtmlDocument();
                htmlDoc.LoadHtml(source);
                td = DateTime.Parse(htmlDoc.GetElementbyId("ij2").InnerText.Trim());
            } catch (Exception ex) {
                td = DateAndTime.Now.Date;
            }
            return td;
        }
    }
}
