/*
 * Checks a remote server for a newer build of the running application and, if there is one, starts
 * a separate updater program. AutoUpdate builds the product's base URI and downloads the update
 * XML into the startup folder. It reads each child element of that XML into a table and compares
 * its Version entry with the running ProductVersion. Only when they differ does LoadAutoUpdate_EXE
 * fetch a fresh updater executable, which AutoUpdate then launches. The WebClient and base URI set
 * in AutoUpdate are reused by LoadAutoUpdate_EXE, so that method only works after AutoUpdate has
 * set them.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Xml;
using System.Data.SqlClient;
using System.Collections;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;


namespace My_AutoUpdate_TEST
{
    class Teldalor_AutoUpdate
    {
        /// <summary>
        /// Created anew on each AutoUpdate call and shared with LoadAutoUpdate_EXE for the updater
        /// download.
        /// </summary>
        WebClient myWebClient;
        private string sProductName = "";
        private string sfile = "Teldalor_Update.xml";
        private string sRemoteUri = "";
        public string COMMAND = "";

        private XmlDocument doc_Update = new XmlDocument();
        /// <summary>
        /// Maps each child element name of the update XML to its inner text, for example Version.
        /// </summary>
        private Hashtable HT = new Hashtable();
        private List<string> LsitOfArgs;

        /// <param name="sRemotePath">Update Server address</param>
        /// <param name="sProductName">Product String</param>
        /// <returns>
        /// -3 Updater download failed, -2 Download Error, -1 Start Error
        ///  0 Empty update file, 1 No Update, 2 Updater launched
        /// </returns>
        public int AutoUpdate(string sRemotePath , string sProductName)
        {
            myWebClient = new WebClient();
            sRemotePath = sRemotePath.ToLower();
            sRemotePath = sRemotePath.Replace("http://", "");
            sRemoteUri = "http://" + sRemotePath + "/" + sProductName + "/";

            try
            {
                // Cleared first so entries from an earlier call cannot leak into this check.
                HT.Clear();
                myWebClient.DownloadFile(this.sRemoteUri + this.sfile, System.Windows.Forms.Application.StartupPath + "/" + this.sfile);
                this.doc_Update.Load(System.Windows.Forms.Application.StartupPath + "/" + this.sfile);
                foreach (XmlNode HN in doc_Update.DocumentElement.ChildNodes)
                {
                   
                    // Hashtable.Add throws on a repeated element name, which the catch reports as
                    // a download error (-2).
                    HT.Add(HN.Name, HN.InnerText);
                }
            }
            catch (Exception e)
            {
                System.Windows.Forms.MessageBox.Show("下載更新檔(Teldalor_Update.xml) 錯誤!!");
                return -2;
            }

            if (HT.Count == 0)
            {
                return 0;
            }
            else if ((string)HT["Version"].ToString() == (string)System.Windows.Forms.Application.ProductVersion.ToString())
            {
                return 1;
            }
            else if(!LoadAutoUpdate_EXE())
            {
                return -3;
            }
            else
            {
                try
                {
                    System.Diagnostics.Process myProcess = System.Diagnostics.Process.Start(Application.StartupPath + @"\Teldalor_AutoUpdate_EXE.exe");
                    myProcess.PriorityBoostEnabled = true;
                    return 2;
                }
                catch (Exception e)
                {
                    System.Windows.Forms.MessageBox.Show(e.Message);
                    return -1;
                }
            }


        }
        /// <summary>
        /// Downloads the updater executable into the startup folder and reports success; on failure
        /// it shows a message and returns false.
        /// </summary>
        private bool LoadAutoUpdate_EXE()
        {
            if (File.Exists(Application.StartupPath + @"\Teldalor_AutoUpdate_EXE.exe"))
            {
                //檔名更改為 Teldalor_AutoUpdate_EXE.exe_201102151600 檔案永遠下載一份新的 然後該檔案刪除不會佔位置
                string FileOldName = "";
                // Builds a backup name from the current date and time without zero padding, so
                // month 2 contributes "2" rather than "02".
                FileOldName = "Teldalor_AutoUpdate_EXE.exe_" + System.DateTime.Now.Year.ToString() + System.DateTime.Now.Month.ToString() + System.DateTime.Now.Day.ToString();
                FileOldName = Application.StartupPath + @"\" + FileOldName + System.DateTime.Now.Hour.ToString() + System.DateTime.Now.Minute.ToString() + System.DateTime.Now.Second.ToString();
                try
                {
                    // Moves the current updater aside before downloading, so a failed download can
                    // restore it.
                    File.Move(Application.StartupPath + @"\Teldalor_AutoUpdate_EXE.exe", FileOldName);
                    myWebClient.DownloadFile(this.sRemoteUri + @"\Teldalor_AutoUpdate_EXE.exe", Application.StartupPath + @"\Teldalor_AutoUpdate_EXE.exe");
                }
                catch (Exception e)
                {
                    // Restores the moved updater so the folder still holds a working copy after a
                    // failed download.
                    if (File.Exists(FileOldName))
                        File.Move(FileOldName, Application.StartupPath + @"\Teldalor_AutoUpdate_EXE.exe");
                    System.Windows.Forms.MessageBox.Show("AutoUpdate 程式下載失敗");
                    return false;
                }
                // The backup is removed only after a successful download.
                File.Delete(FileOldName);
            }
            else
            {
                try
                {
                    myWebClient.DownloadFile(this.sRemoteUri + @"\Teldalor_AutoUpdate_EXE.exe", Application.StartupPath + @"\Teldalor_AutoUpdate_EXE.exe");
                }
                catch (Exception e)
                {
                    System.Windows.Forms.MessageBox.Show("AutoUpdate 程式下載失敗");
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Appends every element of temp to TempList in order and returns that same list; an empty
        /// array leaves it unchanged.
        /// </summary>
        private List<string> CoverStringTOList(string[] temp, List<string> TempList)
        {
            int i = 0;
            for (i = 0; i < temp.Length; i++)
            {
                TempList.Add(temp[i]);
            }

            return TempList;
        }

    }

}
