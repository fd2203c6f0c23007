/*
 * Shows one detail report: on load it signs a request built from the caller-set properties, posts
 * it to rpt_sent3.php and binds the returned table to the grid. The caller must set sDate,
 * typeCode, typeName, msgType, id, pw and bigo before the window loads, because searchDetailList
 * reads them once. The get button hands the same table back through dtSendEvent and closes the
 * window.
 */
using MjLib;
using System;
using System.Data;
using System.Globalization;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace lorlano
{
    /// <summary>
   /// DetailWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class DetailWindow : Window
    {
        /// <summary>
        /// Holds the last search result; it is null when the request failed, and btnGetNo then
        /// passes that null on.
        /// </summary>
        private DataTable m_resultDt = new DataTable();
        private WebRequestProc webRequestProc = new WebRequestProc();

        public string sDate { get; set; }
        public string typeCode { get; set; }
        public string typeName { get; set; }
        public string msgType { get; set; } 
        public string id { get; set; }        
        public string pw { get; set; }
        public string bigo { get; set; }
        public delegate void DetailWindow_EventHandler(DataTable returnDt);
        public event DetailWindow_EventHandler dtSendEvent;

        public DetailWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {           
            searchDetailList();
            
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void btnGetNo_Click(object sender, RoutedEventArgs e)
        {
            // The event is raised without a null check, so a handler must be attached before this
            // button is pressed.
            dtSendEvent(m_resultDt);
            Close();
        }

        #region # 상세 조회 조회
        private void searchDetailList()
        {

            dtgList.ItemsSource = null;
            string paramStr = "";

            string serviceFileName = "rpt_sent3.php";

            string userSign = "";
            string ctime;
           ctime = System.DateTime.Now.ToString("yyyyMMddHHmmss"); 
            // The signature is SHA1(ctime + SHA1(pw)), so ctime is also sent below to travel with
            // the signature made from it.
            userSign = webRequestProc.getUserSign(pw, ctime);

            paramStr = string.Format("&uid={0}&usign={1}&ctime={2}&date_to={3}&ty_code={4}&msg_type={5}",
            id, userSign, ctime, sDate,typeCode,msgType);

            m_resultDt = webRequestProc.GetWebPostResultDt(serviceFileName, paramStr, Encoding.UTF8, Encoding.UTF8);
            if (m_resultDt == null)
            {
                MsgBox.ShowError("조회 실패!", "SMS Center");
                return;
            }

            m_resultDt.Columns.Add("cnt");
            m_resultDt.Columns.Add("msg_type");
            for (int i = 0; i < m_resultDt.Rows.Count; i++)
            {
                // cnt numbers rows from 1, so row index 0 shows 1; msg_type reads SMS for any
                // msgType other than M.
                m_resultDt.Rows[i]["cnt"] = i+1;
                m_resultDt.Rows[i]["msg_type"] = msgType == "M" ? "MMS" : "SMS";
                // WRT_DTTM must be exactly in yyyyMMddHHmmss form; any other text makes ParseExact
                // throw FormatException, which nothing here catches.
                m_resultDt.Rows[i]["WRT_DTTM"] = DateTime.ParseExact(m_resultDt.Rows[i]["WRT_DTTM"].ToString(), "yyyyMMddHHmmss", CultureInfo.InvariantCulture);
            }         
            

            lblInfo.Content = typeName + " : " + bigo;
            dtgList.ItemsSource = m_resultDt;
            
        }
        #endregion              
    }
}
