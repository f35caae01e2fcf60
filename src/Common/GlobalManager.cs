/*
 * Holds the state and helpers every screen shares: settings read from XMLUpdateValue.txt in the
 * program folder, the SOAP data service proxy, the logged-in user, the last serial scan and the
 * two prompt sounds. The static constructor runs LoadSettings before any member is first used, so
 * the service URL is set before the first data call. All database work goes through
 * GetDataSetFromDB and ExecuteUpdate, which pass raw SQL text to the remote service; the other
 * data helpers are built on those two. The message helpers block the calling thread until the
 * dialog closes.
 */
using System;
using System.Collections;
using System.Data;
using System.Diagnostics;
using System.Media;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using System.Xml;

namespace pelterio.Common
{
    /// <summary>
    /// 全局变量及公用方法
    /// </summary>
    public static class GlobalManager
    {
        #region 配置
        /// <summary>
        /// 程序所在目录
        /// </summary>
        public static string FlashName = Application.StartupPath;
        /// <summary>
        /// 手持机型号 (127.0.0.1/127.0.0.2 串口扫描, 127.0.0.3 键盘扫描)
        /// </summary>
        public static string PrintIp = string.Empty;
        public static string Place = string.Empty;
        public static string BoxIndex = string.Empty;
        public static string InboxBarCode = string.Empty;
        public static string FactoryName = string.Empty;
        /// <summary>
        /// 系统设置密码
        /// </summary>
        public static string SettingPassword = string.Empty;
        /// <summary>
        /// 数据服务
        /// </summary>
        public static WebReference.Service SqlService = new WebReference.Service();
        #endregion

        #region 登录信息
        public static FrmLogin LoginForm;
        public static FrmMenu MenuForm;
        internal static CommonIME CommonIME = new CommonIME();
        /// <summary>
        /// 已登录人员 (人员代码|人员名称|班组|机台)
        /// </summary>
        public static ArrayList UserList = new ArrayList();
        public static string UserName = string.Empty;
        public static string UserCode = string.Empty;
        public static string UserGroup = string.Empty;
        public static string UserMachine = string.Empty;
        public static string UserPosition = string.Empty;
        public static string UserWorkNumber = string.Empty;
        /// <summary>
        /// 串口扫描到的条码
        /// </summary>
        public static string ScanText = string.Empty;
        public static bool IsScan = false;
        #endregion

        #region 提示音
        public static SoundPlayer okSound;
        public static SoundPlayer errorSound;
        #endregion

        /// <summary>
        /// Runs once, after the field initializers above, so FlashName already holds the startup
        /// folder and SqlService exists when LoadSettings assigns its Url.
        /// </summary>
        static GlobalManager()
        {
            LoadSettings();
        }

        /// <summary>
        /// 读取程序目录下的提示音及配置文件
        /// </summary>
        private static void LoadSettings()
        {
            // Both the sounds and the settings file are found through FlashName at call time, so
            // assigning FlashName and calling LoadSettings again reloads everything from the new
            // folder; SoundPlayer only stores the path here and reads the file when it plays.
            okSound = new SoundPlayer(FlashName + "/ok.wav");
            errorSound = new SoundPlayer(FlashName + "/error.wav");
            // If the file is missing or not well-formed XML, the exception is dropped and every
            // setting, the service URL included, keeps the value it had.
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(FlashName + "/XMLUpdateValue.txt");
                XmlElement xmlRoot = xmlDoc.DocumentElement;
                SqlService.Url = GetSetting(xmlRoot, "ServiceUrl");
                PrintIp = GetSetting(xmlRoot, "PrintIp");
                Place = GetSetting(xmlRoot, "Place");
                BoxIndex = GetSetting(xmlRoot, "BoxIndex");
                InboxBarCode = GetSetting(xmlRoot, "InboxBarCode");
                FactoryName = GetSetting(xmlRoot, "FactoryName");
                SettingPassword = GetSetting(xmlRoot, "SettingPassword");
            }
            catch (Exception)
            {
            }
        }

        private static string GetSetting(XmlElement xmlRoot, string sName)
        {
            XmlNode node = xmlRoot.SelectSingleNode(sName);
            return null == node ? string.Empty : node.InnerText;
        }

        #region 数据访问
        public static DataSet GetDataSetFromDB(string sql, string tableName, string key)
        {
            return SqlService.GetDataSetFromDB(sql, tableName, key);
        }

        public static int ExecuteUpdate(string sql, string key)
        {
            return SqlService.ExecuteUpdate(sql, key);
        }

        /// <summary>
        /// 服务器时间
        /// </summary>
        public static DateTime GetServerTime()
        {
            // getDate() runs on the database behind the service, so this is the server's clock,
            // not the handheld's.
            DataSet ds = GetDataSetFromDB("select getDate() as ServerTime", "ServerTime", "helloyb");
            return (DateTime)ds.Tables["ServerTime"].Rows[0]["ServerTime"];
        }

        /// <summary>
        /// 序列表ID加上步长，返回新ID
        /// </summary>
        public static int GetNextSeqId(string sTableName, int nStep)
        {
            // The step is added first and the row read back after, so the result is the value
            // after the increment: ID 100 with step 5 becomes 105 and 105 is returned. An empty
            // table makes Rows[0] throw.
            ExecuteUpdate("update " + sTableName + " set ID = ID + " + nStep, "helloyb");
            DataSet ds = GetDataSetFromDB("select ID from " + sTableName, "Seq", "helloyb");
            return int.Parse(ds.Tables["Seq"].Rows[0]["ID"].ToString());
        }

        /// <summary>
        /// 服务器是否可以连接
        /// </summary>
        public static bool IsNetConnected()
        {
            try
            {
                Uri uri = new Uri(SqlService.Url);
                using (TcpClient client = new TcpClient())
                {
                    // The connect gets one second; a wait that times out or a socket that did not
                    // connect both count as offline. An empty or malformed Url throws inside the
                    // try and gives false.
                    IAsyncResult result = client.BeginConnect(uri.Host, uri.Port, null, null);
                    return result.AsyncWaitHandle.WaitOne(1000) && client.Connected;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
        #endregion

        #region 公用方法
        public static bool IsObjectNullOrEmpty(object obj)
        {
            // Only null, DBNull and values whose ToString is exactly empty count; a string of
            // spaces or a zero does not.
            return null == obj || DBNull.Value.Equals(obj) || string.Empty.Equals(obj.ToString());
        }

        /// <summary>
        /// 密码加密 (MD5)
        /// </summary>
        public static string Encrypt(string sText)
        {
            // Returns the MD5 hash of the UTF-8 bytes as 32 uppercase hex digits; BitConverter
            // writes pairs such as "0A-1B" and the dashes are removed.
            byte[] hash = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(sText));
            return BitConverter.ToString(hash).Replace("-", "");
        }

        /// <summary>
        /// 按窗口标题关闭进程
        /// </summary>
        public static void CloseProcessByWindowText(string sWindowText)
        {
            // The title must match exactly, case included; a process that exits or cannot be read
            // or killed throws inside the loop and is skipped, so the rest are still checked.
            foreach (Process process in Process.GetProcesses())
            {
                try
                {
                    if (sWindowText.Equals(process.MainWindowTitle))
                    {
                        process.Kill();
                    }
                }
                catch (Exception)
                {
                }
            }
        }
        #endregion

        #region 提示
        public static void ShowMessage(string sMessage)
        {
            using (ComShowMessage frm = new ComShowMessage())
            {
                frm.setMessageText(sMessage);
                frm.ShowDialog();
            }
        }

        public static void ShowWarningMessage(string sMessage)
        {
            // SoundPlayer.Play returns at once and plays on another thread, so the sound is heard
            // while the message is up.
            errorSound.Play();
            ShowMessage(sMessage);
        }

        /// <summary>
        /// 确认对话框，选是返回OK
        /// </summary>
        public static DialogResult ShowYesNoDialogBox(string sMessage)
        {
            DialogResult dr = MessageBox.Show(sMessage, "系统信息", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
            // Every answer but Yes, closing the box included, maps to Cancel.
            return DialogResult.Yes == dr ? DialogResult.OK : DialogResult.Cancel;
        }

        public static void PlayOkWav()
        {
            okSound.Play();
        }
        #endregion
    }
}
