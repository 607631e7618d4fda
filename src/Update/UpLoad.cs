/*
 * Downloads a new copy of the configured executable, swaps it in for the old one and starts it
 * again when the window closes. On load the form ends any running process with the configured
 * name. The button starts a coordinating thread that builds a one-row table, starts one worker
 * thread per row and polls their states every second while copying the shared status lines into
 * the text box. Each worker downloads to a ".tmp" file and replaces the target only after the
 * download succeeds. ProxyObject lives in a separate AppDomain so the executable's assembly can be
 * loaded and then unloaded with that domain.
 */
using System;
using System.Data;
using System.IO;
using System.Net;
using System.Windows.Forms;
using Sunisoft.IrisSkin;
using System.Threading;
using System.Reflection;
using Update.Properties;
using System.Diagnostics;

namespace Update
{
    //跨域调用的 .net类 （当前 执行目录的所有 dll 类库）
    public class ProxyObject : System.MarshalByRefObject
    {
        /// <summary>
        /// Null until LoadAssembly runs; Invoke and Version check it before use.
        /// </summary>
        private Assembly assembly;
        //加载dll
        public void LoadAssembly(string strDll)
        {
            // Assembly.Load takes a display name, so it is given the executable name without
            // extension; a missing or unreadable file throws to the caller.
            assembly = Assembly.Load(strDll);
        }

        //根据方法名及参数调用dll对应的方法
        public bool Invoke(string fullClassName, string methodName, params object[] args)
        {
            // Returns false at the first missing piece (assembly, type or method) instead of
            // throwing; exceptions from the constructor or the invoked method still propagate.
            if (assembly == null)
            {
                return false;
            }
            Type type = assembly.GetType(fullClassName);
            if (type == null)
            {
                return false;
            }
            MethodInfo method = type.GetMethod(methodName);
            if (method == null)
            {
                return false;
            }
            // Needs a public parameterless constructor on the type; a new instance is made on
            // every call.
            object obj = Activator.CreateInstance(type);
            method.Invoke(obj, args);
            return true;
        }

        public string Version()
        {
            if (assembly == null)
            {
                return "";
            }
            return assembly.GetName().Version.ToString();
        }
    }


    public partial class UpLoad : Form
    {
        /// <summary>
        /// Read once from the user settings when the type initializes; the download, the process
        /// kill and the restart all use these two values.
        /// </summary>
        public static string strUrl = Settings.Default.strUrl;
        public static string strExeName = Settings.Default.strExeName;

        /// <summary>
        /// One entry per download row; workers write state, and UpThread and the close handler read
        /// it.
        /// </summary>
        private struct threadInfo
        {
            public int iRow;//在表格中的行号
            public int state;//没有下载完成为0，下载完成为1，下载失败为2
            public string name;
            public string bth;
            public string url;
            /// <summary>
            /// Local path of the file to replace, taken from the row's name column, so it is
            /// relative to the current directory.
            /// </summary>
            public string fileurl;
            public Thread theThread;//下载线程
        }
        private threadInfo[] threadinfo = null;

        public UpLoad()
        {
            InitializeComponent();
        }

        private void UpLoad_Load(object sender, EventArgs e)
        {
            SkinEngine src = new SkinEngine();
            src.SkinAllForm = true;
            src.SkinFile = Application.StartupPath + "/MP10.ssk";
            src.DisableTag = 9999;
            Process[] myprocess;
            // GetProcessesByName expects the name without ".exe"; killing and waiting for each
            // process releases the file so the worker can delete and replace it.
            myprocess = Process.GetProcessesByName(strExeName);
            if (myprocess.Length != 0)
            {
                for (int i = 0; i < myprocess.Length; i++)
                {
                    myprocess[i].Kill();
                    myprocess[i].WaitForExit();
                }
            }
        }

        /// <summary>
        /// 下载线程，根据线程名找到对应的组件并下载
        /// </summary>
        private void UpLoadThread()
        {
            // Stays -1 if no entry carries this thread's name, in which case the worker does
            // nothing and its state stays 0.
            int iRow = -1;
            string url = "";
            string fileurl = "";
            string name = "";
            for (int i = 0; i < threadinfo.Length; i++)
            {
                // Rows are found by thread name because ThreadStart passes no argument; the loop
                // does not break, so with duplicate names the last match wins.
                if (threadinfo[i].theThread.Name == Thread.CurrentThread.Name)
                {
                    iRow = i;
                    url = threadinfo[i].url;
                    fileurl = threadinfo[i].fileurl;
                    name = threadinfo[i].name;
                }
            }
            if (iRow != -1)
            {
                WebClient client = new WebClient();
                try
                {
                    // The address always comes from the static setting, overriding the row's url
                    // value.
                    url = strUrl;
                    //下载完成后再替换原程序，下载失败时原程序保留
                    client.DownloadFile(url, fileurl + ".tmp");
                    // File.Delete does not throw for a missing file; if the file is still locked
                    // it throws, the original stays, and the state becomes 2.
                    File.Delete(fileurl);
                    File.Move(fileurl + ".tmp", fileurl);
                    strArray[iRow] = "组件：" + name + "下载成功!";
                    threadinfo[iRow].state = 1;
                    // Closing on the UI thread raises UpLoad_FormClosed, which starts the replaced
                    // program.
                    Invoke((MethodInvoker)Close);
                }
                catch (Exception ex)
                {
                    strArray[iRow] = "组件：" + name + "下载失败!" + ex.Message + ",请确保MES进程关闭";
                    threadinfo[iRow].state = 2;
                }
            }
        }
        
        /// <summary>
        /// 线程，准备要下载的组件并启动下载线程，等待全部下载结束
        /// </summary>
        public void UpThread()
        {
            // Columns name, bth and url are read later by index 0, 1 and 2.
            DataTable dt = new DataTable();
            dt.Columns.Add("name");
            dt.Columns.Add("bth");
            dt.Columns.Add("url");

            try
            {
                // A separate domain lets the loaded assembly be discarded by the Unload call after
                // the check.
                AppDomain appDomain = AppDomain.CreateDomain("DLL Unload");
                try
                {
                    // The proxy derives from MarshalByRefObject, so calls on it run inside the new
                    // domain; Update.exe is resolved relative to the current directory.
                    ProxyObject proxyObject = (ProxyObject)appDomain.CreateInstanceFromAndUnwrap("Update.exe", typeof(ProxyObject).ToString());
                    proxyObject.LoadAssembly(strExeName);
                    proxyObject.Version();
                    DataRow dr = dt.NewRow();
                    dr["name"] = strExeName + ".exe";
                    dr["bth"] = strUrl;
                    dr["url"] = "";
                    dt.Rows.Add(dr);
                }
                catch (Exception)
                {
                    // Success and failure add the same row, so the table always ends up with
                    // exactly one row.
                    DataRow dr = dt.NewRow();
                    dr["name"] = strExeName + ".exe";
                    dr["bth"] = strUrl;
                    dr["url"] = "";
                    dt.Rows.Add(dr);
                }
                AppDomain.Unload(appDomain);

                if (dt.Rows.Count <= 0)
                {
                    upT = 1;
                    Application.Exit();
                    return;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
                Application.Exit();
                return;
            }

            // Index i in threadinfo, strArray and the table refers to the same row.
            threadinfo = new threadInfo[dt.Rows.Count];//所有表格中所有要下载的行

            strArray = new string[dt.Rows.Count];
            //初始化文本框文字说明
            for (int i = 0; i < strArray.Length; i++)
            {
                strArray[i] = "组件：" + dt.Rows[i]["name"].ToString() + "正在下载，请耐心等待下载完成，期间请不要执行操作！";
            }

            SetText(strArray);

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                threadinfo[i].iRow = i;
                threadinfo[i].state = 0;
                threadinfo[i].name = dt.Rows[i][0].ToString();
                threadinfo[i].bth = dt.Rows[i][1].ToString();
                threadinfo[i].url = dt.Rows[i][2].ToString();
                threadinfo[i].fileurl = dt.Rows[i][0].ToString();
                // All threads are created and named before any starts, so each worker's name
                // search sees a fully filled array.
                Thread thread = new Thread(new ThreadStart(UpLoadThread));
                thread.Name = dt.Rows[i][0].ToString();
                threadinfo[i].theThread = thread;
            }

            for (int i = 0; i < threadinfo.Length; i++)
            {
                threadinfo[i].theThread.Start();
            }
            // The loop ends only when no entry is in state 0; it sleeps one second and redraws the
            // text each pass, so the final message is shown after the last state change.
            bool bllazy;
            do
            {
                bllazy = true;
                for (int i = 0; i < threadinfo.Length; i++)
                {
                    if (threadinfo[i].state == 0)
                    {
                        bllazy = false;
                    }
                }
                Thread.Sleep(1000);
                
                //显示下载文字说明
                SetText(strArray);
            } while (!bllazy);

            // 1 tells the close handler this coordinating thread no longer needs aborting.
            upT = 1;


            do
            {
                bllazy = true;
                for (int i = 0; i < threadinfo.Length; i++)
                {
                    if (threadinfo[i].state == 0)
                    {
                        bllazy = false;
                    }
                }
                Thread.Sleep(1000);

                //显示下载文字说明
                SetText(strArray);
            } while (!bllazy);

            upT = 1;

            // The button is re-enabled on the UI thread once every worker has finished, allowing
            // another attempt after a failure.
            Invoke((MethodInvoker)delegate
            {
                button1.Enabled = true;
            });
        }

        /// <summary>
        /// Matches SetText so the call can be marshaled through Control.Invoke.
        /// </summary>
        public delegate void SetTextHandler(string[] strArray);

        /// <summary>
        /// 跨线程调用，把文字显示在文本框中
        /// </summary>
        /// <param name="strArray"></param>
        private void SetText(string[] strArray)
        {
            try
            {
                //InvokeRequired是用于判断是否跨线程
                if (this.rtxtText.InvokeRequired)
                {
                    //跨线程则用invoke代理
                    SetTextHandler sth = new SetTextHandler(this.SetText);
                    // Blocks the calling thread until the UI thread has set the lines; if the
                    // control is gone it throws and the catch exits the application.
                    rtxtText.Invoke(sth, new object[] { strArray });
                }
                else
                {
                    //否则直接赋值
                    rtxtText.Lines = strArray;
                }
            }
            catch
            {
                Application.Exit();
            }
        }

        /// <summary>
        /// 0 while the coordinating thread runs, set back to 1 when it finishes.
        /// </summary>
        int upT;//下载是否结束的标志

        string[] strArray;
        private void UpLoad_FormClosed(object sender, FormClosedEventArgs e)
        {
            try
            {
                if (threadinfo != null)
                {
                    for (int i = 0; i < threadinfo.Length; i++)
                    {
                        // Only workers still downloading are aborted; finished or failed ones are
                        // left alone.
                        if (threadinfo[i].state == 0 && threadinfo[i].theThread != null)
                        {
                            threadinfo[i].theThread.Abort();
                        }
                    }
                }
                if (upT == 0 && upThread != null)
                {
                    upThread.Abort();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("关闭时发生错误: " + ex.Message);
            }
            
            // Application.Exit ends the message loops but returns, so the code below still starts
            // the program.
            Application.Exit();
            
            // Start the updated application
            if (!string.IsNullOrEmpty(strExeName))
            {
                try
                {
                    Process startPro = new Process();
                    // Same relative path the worker wrote, so the freshly downloaded file is the
                    // one started.
                    startPro.StartInfo.FileName = strExeName + ".exe";
                    startPro.StartInfo.Verb = "Open";
                    startPro.StartInfo.CreateNoWindow = true;
                    startPro.Start();
                }
                catch (Exception ex)
                {
                    MessageBox.Show("启动程序失败: " + ex.Message);
                }
            }
        }

        private void button1_Click(object sender, EventArgs e)
        {
            // Reset before the thread starts so closing the window mid-download aborts it.
            upT = 0;
            upThread = new Thread(new ThreadStart(UpThread));
            upThread.Start();
            // Disabled to prevent a second run while threads are still working.
            button1.Enabled = false;
        }
        Thread upThread;//下载更新用的线程
    }
}
