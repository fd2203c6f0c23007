/*
 * Main window of a desktop SMS/MMS sender. The user picks a registered sender number, writes a
 * message whose EUC-KR byte length decides between short mode (80 bytes, 1 credit per recipient)
 * and long mode (2000 bytes, 3 credits), builds a recipient list, and sends one POST per recipient
 * through the shared WebRequestProc. Every server call passes the login id, a yyyyMMddHHmmss
 * timestamp and a signature that getUserSign builds from the login password and that timestamp.
 * The mode buttons write m_msgType and m_isAdd, and the send handler and byte limiter read them,
 * so a mode must be set before sending. Startup loads sender numbers, applies ad mode and then
 * short mode, shows the balance and imports numbers from a text file beside the executable; the
 * search tab fills two grids with send and charge reports for a chosen date range.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using MjLib;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;


namespace lorlano
{

    public partial class MainWindow : Window
    {
        /// <summary>
        /// When true, the send handler applies the advertising checks: the required markers and the
        /// confirmation for night sending. btnAdSms_Click sets it and btnNormSms_Click clears it.
        /// </summary>
        private bool m_isAdd;

        /// <summary>
        /// One request helper serves every server call in the window: the balance, sender numbers,
        /// sending and reports.
        /// </summary>
        WebRequestProc webRequestProc = new WebRequestProc();

        /// <summary>
        /// Either "SHORT" or "LONG". It picks the byte limit, the credit cost per recipient (1 or
        /// 3) and the send endpoint.
        /// </summary>
        private string m_msgType = "SHORT";

        public MainWindow()
        {
            InitializeComponent();

            // The menu item that cancels auto-login is only offered while auto-login is on;
            // otherwise it is taken out of the context menu.
            if (!Properties.Settings.Default.AutoLogin)
                contextMenu.Items.Remove(autoLogCancel);
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Sender numbers load first. If the server returns none, the registration help dialog
            // appears before the rest of the window is set up.
            setCboSenderData();

            // Ad mode runs before short mode, so the template text is already in place when
            // btnShortSms_Click measures and limits it.
            btnAdSms_Click(null, null);
            btnShortSms_Click(null, null);
            
            //엔터가 먹히도록
            txtContent.AcceptsReturn = true;
            txtContent.AcceptsTab = true;

            //보낼것 스크롤바
            txtContent.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;

            // The return value is ignored here; the call only fills the balance label.
            getLeftSmsCnt();

            try
            {
                // Each line of the optional import file keeps only the text from its first comma
                // onward, and convertHpNo then strips that comma and any other punctuation. Only
                // FileNotFoundException is caught, so a missing file just leaves the recipient
                // list empty.
                string sPath = System.Windows.Forms.Application.StartupPath + @"\\ExternTelNo.txt";
                StreamReader file = new StreamReader(sPath);

                string line;
                while((line = file.ReadLine()) != null)
                {
                    line = line.Remove(0, line.IndexOf(","));
                    lboxNumList.Items.Add(convertHpNo(line));                    
                }
                file.Close();
            }
            catch (System.IO.FileNotFoundException ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
        
        private void btnShortSms_Click(object sender, RoutedEventArgs e)
        {
            m_msgType = "SHORT";
            lblKind.Content = "SMS";
            // The counter is refreshed right away, and byteLimit may then prompt or trim if the
            // current text is already over 80 bytes.
            lblByteCnt.Content = getContentLength(txtContent.Text).ToString();
            byteLimit(txtContent.Text);
            lblByteMax.Content = "/80byte";
        }

        private void btnLongSms_Click(object sender, RoutedEventArgs e)
        {
            m_msgType = "LONG";
            lblKind.Content = "MMS";
            lblByteCnt.Content = getContentLength(txtContent.Text).ToString();
            // Long mode only changes the label and limit text; no trimming is applied, because
            // byteLimit acts only in short mode.
            lblByteMax.Content = "/2000byte";            
        }
        
        private void btnRgtHelp_Click(object sender, RoutedEventArgs e)
        {
            string sMessage = "";
            sMessage = "--- " + "발신번호 사전등록제 시행 ---\n\n" +
"전기통신사업법 개정에 따라 보이스피싱, 스미싱 등 전기통신금융사기의 피해를 방지하기 위해 \n" +
"송신인의 전화번호를 다른 전화번호로 임의로 변경하는 등 발신번호를 변작한 문자 메시지에 대한\n" +
"차단조치가 시행되면서 사전에 등록된 발신번호만 사용이 가능합니다.\n\n\n" +
"<발신번호 사전등록 절차>\n" +
"1. 가입 통신사(SKT, KT, LG등)에 문의하여 '통신 서비스 이용 증명원'을 발급 받습니다.\n\n" +
"2. 발급받은 서류와 당사에서 제공하는 '발신번호등록 동의서' 양식을 작성하여 당사 고객센터에 팩스(02-0000-0000)로 전송후 유선(1500-0000)으로 접수합니다.\n\n" +
"3. 심사를 거친후 등록이 됩니다.\n\n" +
"문의: 1500-0000\n" +
"지금 '발신번호등록 동의서' 양식을 다운로드 하시겠습니까?";

            // Only a Yes answer opens the consent form download in the browser.
            if (MessageBoxResult.Yes == MsgBox.ShowYesNo(sMessage, "발신번호등록 동의서"))
            {
                Process.Start("IEXPLORE.EXE", "http://www.smsvendor.example/download/agree_sms.pdf");
            }
        }

        private void btnMenu_Click(object sender, RoutedEventArgs e)
        {
            contextMenu.IsOpen = true;
        }

        private void chgPwd_Click(object sender, RoutedEventArgs e)
        {
            // The password change page gets the current login id as a query argument.
            System.Diagnostics.Process.Start("http://smsvendor.example/sms/sms_pw.php?id=" + LoginWindow.loginId);
        }

        private void addSms_Click(object sender, RoutedEventArgs e)
        {
            // Appends the current text to a user-scoped settings collection and saves it at once,
            // so the stored message survives restarts.
            Properties.Settings.Default.MySaveSmsContents.Add(txtContent.Text);
            Properties.Settings.Default.Save();

            MsgBox.ShowInformation("문자함에 보관되었습니다.");
        }

        private void btnGetSms_Click(object sender, RoutedEventArgs e)
        {
            // The window is modeless. When it raises sendEvent, setSmsContentEvent overwrites the
            // message box with the chosen text, which fires TextChanged and the byte check again.
            SavedContentsWindow wnd = new SavedContentsWindow();
            wnd.Show();
                        
            wnd.sendEvent += setSmsContentEvent;           
        }

        private void setSmsContentEvent(string sResult)
        {
            txtContent.Text = sResult;
        }

        private void download_Click(object sender, RoutedEventArgs e)
        {
            Process.Start("IEXPLORE.EXE", "http://www.smsvendor.example/download/agree_sms.pdf");
        }

        private void autoLogCancel_Click(object sender, RoutedEventArgs e)
        {
            // Only the persisted flag is cleared. The menu item stays visible until the next
            // start, when the constructor removes it.
            Properties.Settings.Default.AutoLogin = false;
            Properties.Settings.Default.Save();
        }

        private void end_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnAdSms_Click(object sender, RoutedEventArgs e)
        {
            m_isAdd = true;
            // Replaces whatever was typed with the ad template, which holds the required prefix
            // and a placeholder opt-out number. The send handler and btnNormSms_Click compare
            // against this exact text.
            txtContent.Text = "(광고)무료수신거부\n080XXXXXXXX";
        }

        private void ButtonEditSettings_DefaultButtonClick(object sender, RoutedEventArgs e)
        {
            // Values are read from the focused row of the send report grid, using the columns that
            // btnSearch_Click loaded from the report service.
            string sDate    = dtgSendList.GetFocusedRowCellDisplayText("dealdate");
            string sTypeCode= dtgSendList.GetFocusedRowCellDisplayText("RSLT_VAL");
            string sTypeName= dtgSendList.GetFocusedRowCellDisplayText("sendstat");
            string sBigo    = dtgSendList.GetFocusedRowCellDisplayText("bigo");
            string sMsgType = dtgSendList.GetFocusedRowCellDisplayText("S");//일단 단문으로 가정

            // The detail window gets the stored id and password so it can make its own signed
            // requests. Its dtSendEvent later hands back a table of recipients.
            DetailWindow wnd = new DetailWindow();
            wnd.sDate       = sDate;
            wnd.typeCode    = sTypeCode;
            wnd.typeName    = sTypeName;
            wnd.msgType     = sMsgType;
            wnd.id          = LoginWindow.loginId;
            wnd.pw          = LoginWindow.loginPw;
            wnd.bigo        = sBigo;
            wnd.Show();

            wnd.dtSendEvent += detailWindowEvent;
        }

        private void detailWindowEvent(DataTable resultDt)
        {
            // Each RCV_PHN_ID from the returned table is normalized and appended without the
            // isHpNo check or a duplicate check. A null table adds nothing.
            if(resultDt != null)
            {
                for (int iCount = 0; iCount < resultDt.Rows.Count; iCount++)
                {
                    lboxNumList.Items.Add(convertHpNo(resultDt.Rows[iCount]["RCV_PHN_ID"].ToString()));
                }
            }
        }

        private void btnNormSms_Click(object sender, RoutedEventArgs e)
        {
            // The flag is cleared before the warning, so answering No still leaves the window in
            // non-ad mode and only skips removing the template.
            m_isAdd = false;

            String sMsg = "광고성 정보 전송과 관련하여 표기 의무 위반 시\n\n" +
                          "법률에 따라 최대 3,000만원의 과태료가 부과될 수 있습니다.\n\n" +
                          "지속적인 광고 표기법 위반 시 과태료 부과 대상이 될 수 있으니\n\n" +
                          "각별한 주의 부탁드립니다.\n\n" +
                          "자세한 내용은 화면 하단의 [광고문자 표기의무]를 참고바랍니다.\n\n";
            
            if (MessageBoxResult.No == MsgBox.ShowYesNo(sMsg, "SMS Sender"))
                return;

            // Only the exact template text is removed; if the user edited any part of it, the text
            // stays.
            txtContent.Text = txtContent.Text.Replace("(광고)무료수신거부\n080XXXXXXXX", "");
        }

        private void btnSendSms_Click(object sender, RoutedEventArgs e)
        {
            string msg = txtContent.Text;
            
            int now = DateTime.Now.Hour;
            
            int iCheckSmsCnt = 0;
            double dLeft = 0;

            // The balance is fetched fresh for each send attempt. On a failed lookup it is 0, so
            // any non-empty recipient list fails the balance check.
            dLeft = getLeftSmsCnt();

            if (m_msgType == "SHORT")
            {
                iCheckSmsCnt = 1;
            }
            else if (m_msgType == "LONG")
            {
                iCheckSmsCnt = 3;
            }

            if (m_isAdd)
            {
                // An unchanged template counts as an empty message in ad mode.
                if (txtContent.Text == "(광고)무료수신거부\n080XXXXXXXX")
                {
                    MsgBox.ShowInformation("메시지를 입력하세요.");
                    return;
                }

                if (!isValidAddRule(msg)) //광고규정
                {
                    txtContent.Focus();
                    return;
                }
                                
                //야간 광고 체크                
                if ((now >= 21) || (now < 8))
                {
                    if(MessageBoxResult.No == MsgBox.ShowYesNo("오후 9시부터 그 다음 날 오전 8시까지 광고성 정보를 전송하려면 수신자에게 별도의 사전 동의를 받아야 합니다.\n" +
                                     "이를 어길 시 3천만원 이하의 과태료가 부과될 수 있습니다.\n" +
                                     "정말 지금 전송하시겠습니까?", "SMS Sender"))
                    {
                        return;
                    }
                }
                
            }

            // A long message that fits in 80 bytes is moved back to short mode; btnShortSms_Click
            // sets m_msgType, so the cost below becomes 1 credit. This happens after the ad
            // checks, which do not depend on the mode.
            if (m_msgType == "LONG")
            {
                if (getContentLength(msg) <= 80)
                {
                    btnShortSms_Click(null, null); //단문으로 다시 셋팅
                }
            }

            // The cost is worked out again because the step above may have changed the mode.
            if (m_msgType == "SHORT") //단문
                iCheckSmsCnt = 1;
            else
                iCheckSmsCnt = 3; //장문/mms
            
            // The server maintenance check runs before any balance or input checks that would show
            // a dialog.
            if (!webRequestProc.isServerCheckTime(false, false))
            {
                MsgBox.ShowInformation("죄송합니다. 지금은 서버점검 시간입니다.\n" +
                            "매일 오전 04시 ~ 05시(1시간)은\n" +
                            "문자전송 서비스의 정기점검 시간입니다.\n" +
                            "잠시후 이용 바랍니다.", "SMS Sender");
               
                return;
            }

            // Credits needed are recipients times cost per message; for example 10 recipients in
            // long mode need 30, so a balance of 25 stops here. With no recipients the need is 0,
            // and the empty-list check further down catches it.
            if (dLeft < (lboxNumList.Items.Count * iCheckSmsCnt))
            {
                MsgBox.ShowInformation("잔량이 부족합니다. 충전후 사용하세요.\n문의:1500-0000");                
                return;
            }
            else
            {
                if (msg == "")
                {
                    MsgBox.ShowInformation("메시지를 입력하세요.", "SMS Sender");
                    return;
                }

                // An empty sender number opens the registration help instead of a plain error,
                // because only registered numbers can be chosen.
                if (cboSender.Text == "")
                {
                    btnRgtHelp_Click(null, null);

                    cboSender.Focus();
                    return;
                }
            }

            if (lboxNumList.Items.Count == 0)
            {
                MsgBox.ShowInformation("받는 사람을 입력하세요.");
                txtReceiver.Focus();
                return;
            }

            if (MessageBoxResult.No == MsgBox.ShowYesNo("메세지를 전송 하시겠습니까?"))
                return;

            string pCtime     = "";
            string pUsign     = "";
            
            // One timestamp and signature are computed once and reused for every recipient in the
            // loop below.
            pCtime = DateTime.Now.ToString("yyyyMMddHHmmss");
            
            pUsign = webRequestProc.getUserSign(LoginWindow.loginPw, pCtime);

            string sUrl = "";
            string sParam = "";            
            string sFailed = "";

            for (int iCount = 0; iCount < lboxNumList.Items.Count; iCount++)
            {
                if (m_msgType == "SHORT")
                {
                    sUrl = "sms_send.php";
                    sParam = "&uid={0}&usign={1}&ctime={2}&senddate={3}&phone={4}&callback={5}&msg={6}&appcode={7}";
                    // The message is URL-escaped, but the recipient and sender number are inserted
                    // as they are; recipients have already been cut down to letters, digits,
                    // Hangul and underscores by convertHpNo. The send date is left empty.
                    sParam = String.Format(sParam,LoginWindow.loginId, pUsign, pCtime, "", lboxNumList.Items[iCount], cboSender.Text, Uri.EscapeDataString(msg), "060");
                    
                }
                else if (m_msgType == "LONG")
                {
                    sUrl = "lms_send.php";
                    sParam = "&uid={0}&usign={1}&ctime={2}&senddate={3}&phone={4}&callback={5}&title={6}&msg={7}&appcode={8}";
                    // Long messages go to a separate endpoint with an extra title field that
                    // always carries the same fixed text.
                    sParam = String.Format(sParam, LoginWindow.loginId, pUsign, pCtime, "", lboxNumList.Items[iCount], cboSender.Text, "제목테스트", Uri.EscapeDataString(msg),"060");
                }
                
                JObject joResp = WebRequestProc.ParseResult(webRequestProc.GetWebPostResultSt(sUrl, sParam
                                , Encoding.UTF8, Encoding.UTF8));
                // A reply counts as success only when it parses and its cd field equals "0".
                // Otherwise the number and the server's msg text, or a default failure text when
                // there is no reply, are added to the failure list, and the loop goes on with the
                // next number.
                if (joResp == null || (string)joResp["cd"] != "0")
                    sFailed += lboxNumList.Items[iCount] + " : " + ((string)joResp?["msg"] ?? "전송 실패") + "\n";
            }

            // With any failure the handler refreshes the balance and stops: the message is not
            // added to recent contents, the numbers are not saved and the text is kept. Numbers
            // that were sent before the failure have still been sent.
            if (sFailed != "")
            {
                MsgBox.ShowInformation("전송하지 못한 번호가 있습니다.\n\n" + sFailed, "SMS Sender");
                btnRefresh_Click(null, null);
                return;
            }

            // On full success the message is added to the persisted recent list, the recipients go
            // to the load file, the balance is refreshed, and the box goes back to the ad
            // template. m_isAdd is not changed here.
            Properties.Settings.Default.MyRecentSmsContents.Add(txtContent.Text);
            Properties.Settings.Default.Save();
            SaveTelNo();

            btnRefresh_Click(null,null);

            txtContent.Text = "(광고)무료수신거부\n080XXXXXXXX";
        }
        
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void txtReceiver_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Enter accepts the typed number only if its normalized form starts with 01 or
                // 050. The same number can be added more than once, and each copy is sent and
                // charged on its own.
                if (isHpNo(convertHpNo(txtReceiver.Text)))
                {
                    lboxNumList.Items.Add(convertHpNo(txtReceiver.Text));
                    txtReceiver.Clear();
                }
                else
                {
                    MsgBox.ShowInformation("휴대폰 번호 형식이 잘못되었습니다.");
                }
            }
        }

        private void btnAllDel_Click(object sender, RoutedEventArgs e)
        {
            if (MessageBoxResult.Yes == MsgBox.ShowYesNo("받는사람 전체를 삭제하시겠습니까?\n\n(받는사람 한 건 삭제는 자료 선택 후 [Del]키를 누르면 됩니다.)", "받는사람 전체삭제", false))
                lboxNumList.Items.Clear();
        }

        private void lboxNumList_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Delete)
            {
                // Delete removes only the selected entry.
                lboxNumList.Items.Remove(lboxNumList.SelectedItem);
            }
        }

        private void txtContent_TextChanged(object sender, TextChangedEventArgs e)
        {
            string msg = txtContent.Text;
            
            
            // The counter shows EUC-KR bytes, not characters, so the count matches the 80 and 2000
            // byte limits.
            int nByte = getContentLength(msg);
            lblByteCnt.Content = nByte.ToString();
            
            // byteLimit can rewrite txtContent.Text, which raises this handler again; the second
            // pass is within the limit and does nothing more.
            byteLimit(msg);
        }

        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            getLeftSmsCnt();
        }
        
        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            //clean
            dtgSend.ItemsSource = null;
            // Both grids are cleared first, so a failed request leaves them empty and does not
            // show old data.
            dtgSendList.ItemsSource = null;

            JObject jobj = null;            

            DataTable resultDt = new DataTable();

            string url = "";
            string parameters = "";

            string fuUrl = "";
            string fuParameters = "";

            String sCtime       = "";
            String sUsign       = "";

            //전송일시
            DateTime dt = DateTime.Now;
            sCtime = dt.ToString("yyyyMMddHHmmss");
            
            //오늘 날짜
            DateTime time = DateTime.Now;
            String toDate = time.ToString("yyyyMMdd");

            String fDate = "";
            String tDate = "";
            String resultMsg = "";
            String preType = "";

            fuUrl = "get_pre_point.php";
            
            // The same timestamp and signature are used for the carry-over request and both report
            // requests below.
            sUsign = webRequestProc.getUserSign(LoginWindow.loginPw, sCtime);
                        
            if (rbtnToday.IsChecked == true) //어제
            {
                // This option sets both ends of the range to today's date.
                fDate = toDate;
                tDate = toDate;

                resultMsg = "어제 남은 잔여 건수";
                fuParameters = "&uid={0}&usign={1}&ctime={2}&pre_date={3}";
                fuParameters = String.Format(fuParameters, LoginWindow.loginId, sUsign, sCtime, fDate);

                jobj = WebRequestProc.ParseResult(webRequestProc.GetWebPostResultSt(fuUrl, fuParameters, Encoding.UTF8, Encoding.UTF8));
                preType = (string)jobj?["pt"] ?? "";
            }
            else if (rbtnFiveDay.IsChecked == true) //5일전
            {
                // AddDays(-4) makes an inclusive five-day range ending today: on the 15th it runs
                // from the 11th to the 15th. The label names the day before the start, and that is
                // six days back.
                fDate = time.AddDays(-4).ToString("yyyyMMdd"); // 오늘까지 5일
                tDate = time.ToString("yyyyMMdd");

                DateTime dtTmp = time.AddDays(-5);
                resultMsg = dtTmp.ToString("MM월 dd일") + "(6일전) 남은 잔여 건수";
                fuParameters = "&uid={0}&usign={1}&ctime={2}&pre_date={3}";
                fuParameters = String.Format(fuParameters, LoginWindow.loginId, sUsign, sCtime, fDate);

                jobj = WebRequestProc.ParseResult(webRequestProc.GetWebPostResultSt(fuUrl, fuParameters, Encoding.UTF8, Encoding.UTF8));
                preType = (string)jobj?["pt"] ?? "";
            }
            else if (rbtnThisMon.IsChecked == true) //이번달 1일~
            {
                // The range runs from the first of this month to its last day. AddMonths(1)
                // followed by subtracting that date's day number lands on the last day; on March
                // 10 this goes to April 10, then back 10 days to March 31. From the 31st of a
                // month before a 28-day February, AddMonths clamps to February 28, and subtracting
                // 28 days gives back the 31st.
                fDate = toDate.Substring(0, 6) + "01";
                DateTime lastDay = time.AddMonths(1);
                DateTime endday = lastDay.AddDays(-lastDay.Day);
                tDate = endday.ToString("yyyyMMdd");

                resultMsg = "지난달 남은 잔여 건수";
                fuParameters = "&uid={0}&usign={1}&ctime={2}&pre_date={3}";
                fuParameters = String.Format(fuParameters, LoginWindow.loginId, sUsign, sCtime, fDate);

                jobj = WebRequestProc.ParseResult(webRequestProc.GetWebPostResultSt(fuUrl, fuParameters, Encoding.UTF8, Encoding.UTF8));
                preType = (string)jobj?["pt"] ?? "";
            }
            else if (rbtnLastMon.IsChecked == true) //지난달 1일~
            {
                // The range is the whole previous month. Subtracting today's day number from today
                // gives the last day of the month before; on March 10 the range is February 1
                // through February 28 or 29.
                fDate = time.AddMonths(-1).ToString("yyyyMM") + "01";

                DateTime lastDay = time.AddDays(-time.Day);
                tDate = lastDay.ToString("yyyyMMdd");

                resultMsg = "지지난달(2개월전) 남은 잔여 건수";
                fuParameters = "&uid={0}&usign={1}&ctime={2}&pre_date={3}";
                fuParameters = String.Format(fuParameters, LoginWindow.loginId, sUsign, sCtime, fDate);

                // With no option checked, fDate, tDate, fuParameters and preType stay empty
                // strings.
                jobj = WebRequestProc.ParseResult(webRequestProc.GetWebPostResultSt(fuUrl, fuParameters, Encoding.UTF8, Encoding.UTF8));
                preType = (string)jobj?["pt"] ?? "";
            }

            //왼쪽 영역
            url = "rpt_sent1.php";
            parameters = "&uid={0}&usign={1}&ctime={2}&date_fr={3}&date_to={4}";
                        
            // The send report covers the chosen fDate to tDate range.
            parameters = String.Format(parameters, LoginWindow.loginId, sUsign, sCtime, fDate, tDate);

            resultDt = webRequestProc.GetWebPostResultDt(url, parameters, Encoding.UTF8, Encoding.UTF8);

            //day 계산
            if (resultDt != null)
            {
                resultDt.Columns.Add("day");
                for (int iCount = 0; iCount < resultDt.Rows.Count; iCount++)
                {
                    // dealdate is read as yyyyMMdd, so characters 6 and 7 give the day of the
                    // month; a value ending in 15 yields "15". A shorter value would make
                    // Substring throw.
                    resultDt.Rows[iCount]["day"] = resultDt.Rows[iCount]["dealdate"].ToString().Substring(6, 2);
                }

                dtgSendList.ItemsSource = resultDt;
            }

            //오른쪽 영역
            fuUrl = "rpt_charge1.php";
            // The charge report reuses the carry-over parameters, so it is asked with pre_date set
            // to the range start, not with both ends of the range.
            resultDt = webRequestProc.GetWebPostResultDt(fuUrl, fuParameters, Encoding.UTF8, Encoding.UTF8);


            //이월 남은 금액 확인
            if (resultDt != null && resultDt.Rows.Count <= 0)
            {
                DataRow dr;
                resultDt = new DataTable();

                resultDt.Columns.Add(new DataColumn("day", typeof(string)));
                resultDt.Columns.Add(new DataColumn("type", typeof(string)));
                resultDt.Columns.Add(new DataColumn("cnt", typeof(string)));
                resultDt.Columns.Add(new DataColumn("bigo", typeof(string)));

                dr = resultDt.NewRow();
                dr.ItemArray = new object[] { 
                "",
                "이월",
                preType,
                resultMsg              
            };
                resultDt.Rows.Add(dr);
            }

            dtgSend.ItemsSource = resultDt;
        }

        private void btnSpamNotice_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start("http://smsvendor.example/sms/sms_spam_info.php");
        }

        private void btnSmsErrCode_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start("http://www.smsvendor.example/html/millennium/customeretcpds.php?uid=210&pg=1&boardId=");
        }

        private void btnMmsErrCode_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start("http://www.smsvendor.example/html/millennium/customeretcpds.php?uid=209&pg=1&boardId=");
        }
        
        private void btnPrice_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start("http://smsvendor.example/html/millennium/programbanner/sms_price.html");
        }


        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start("http://smsvendor.example/");
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // The import file read at startup is deleted when the window closes, so each list of
            // external numbers is loaded only once. File.Delete does nothing when the file is
            // absent.
            System.IO.File.Delete(System.Windows.Forms.Application.StartupPath + @"\\ExternTelNo.txt");
        }

        private string convertHpNo(string pHpNo)
        {
            // Keeps only ASCII letters and digits, Hangul syllables and underscores. Hyphens,
            // spaces, parentheses and commas are removed, so a hyphenated mobile number turns into
            // digits only.
            return Regex.Replace(pHpNo, @"[^a-zA-Z0-9가-힣_]", "", RegexOptions.Singleline);
        }

        private void SaveTelNo()
        {
            // Writes to a different file name from the one read at startup, and deletes any old
            // copy first, so the file holds only the latest successful recipient list.
            string sPath = System.Windows.Forms.Application.StartupPath + @"\\ExternTelNoLoad.txt";
            List<string> lstTelNo = new List<string>();
            string bufferTel = string.Empty;

            if(File.Exists(sPath))
            {
                File.Delete(sPath);
            }

            for(int iCount=0; iCount < lboxNumList.Items.Count; iCount++)
            {
                // Each line is a comma followed by the normalized number, the same layout the
                // startup reader handles by keeping the text from the first comma onward.
                bufferTel = "," + convertHpNo(lboxNumList.Items[iCount].ToString());
                lstTelNo.Add(bufferTel);
            }

            // bufferTel stays empty only when the list has no entries, so an empty list leaves the
            // file deleted and writes nothing.
            if(bufferTel.Length > 0)
            {
                File.AppendAllLines(sPath, lstTelNo);
            }
        }

        private void setCboSenderData()
        {
            JObject jobj = null;
            String sResult = string.Empty;
            int iCount = 0;

            string sCtime = DateTime.Now.ToString("yyyyMMddHHmmss");
            string sUsign = "";

            sUsign = webRequestProc.getUserSign(LoginWindow.loginPw, sCtime);

            string fuUrl = "cert_tels.php";
            string fuParameters = "&uid={0}&usign={1}&ctime={2}";

            if (fuUrl != "")
            {
                fuParameters = String.Format(fuParameters, LoginWindow.loginId, sUsign, sCtime);

                sResult = webRequestProc.GetWebPostResultSt(fuUrl, fuParameters, Encoding.UTF8, Encoding.UTF8);
            }

            jobj = WebRequestProc.ParseResult(sResult);

            // A null reply or one without a table property counts as having no registered sender
            // numbers; the registration help is shown and the combo stays empty.
            if (jobj == null || jobj.GetValue("table") == null)
            {
                iCount = 0;
            }
            else
            {
                iCount = jobj.Count;
            }

            if (iCount == 0)
            {
                btnRgtHelp_Click(null, null);
                return;
            }
            
            string table = jobj.GetValue("table").ToString();
            
            // The table property is turned into a DataTable by Json.NET, and each row's telno
            // value becomes a combo item in server order. The first item is preselected.
            DataTable dt = JsonConvert.DeserializeObject<DataTable>(table);
            for (iCount = 0; iCount < dt.Rows.Count; iCount++)
            {
                this.cboSender.Items.Add(dt.Rows[iCount]["telno"]);
            }

            this.cboSender.SelectedIndex = 0;            
        }
        
        private bool isValidAddRule(string sMsg)
        {
            // The rules are checked in order and stop at the first one that fails, with a message
            // for that rule: an ordinal "(광고)" prefix, the opt-out wording, an 080 number, and no
            // 080 followed by X. For example, "(광고)…무료수신거부 080XXXXXXXX" passes the first three and
            // fails the last, because the placeholder digits were never replaced.
            if (!sMsg.StartsWith("(광고)", StringComparison.Ordinal))
            {
                MsgBox.ShowInformation("광고성 문자는 시작되는 부분에 '(광고)'를 표시해야 합니다.");
                return false;
            }

            if (!sMsg.Contains("무료수신"))
            {
                MsgBox.ShowInformation("광고성 문자는 정보 끝 부분에 '무료수신거부'를 표시해야 합니다.");
                return false;
            }

            if (!sMsg.Contains("080"))
            {
                MsgBox.ShowInformation("광고성 문자는 정보 끝 부분에 '080'번호를 표시해야 합니다.");
                return false;
            }

            if (sMsg.Contains("080X"))
            {
                MsgBox.ShowInformation("080 번호 형식이 잘못되었습니다.");
                return false;
            }
            return true;
        }

        private bool isHpNo(string sHpNo)
        {
            // Only the prefix is checked, not the length: any text starting with 01 or 050 passes,
            // and a number starting with 02 is rejected.
            if (sHpNo.StartsWith("01", StringComparison.Ordinal) || sHpNo.StartsWith("050", StringComparison.Ordinal))
            {
                return true;
            }

            return false;
        }

        private int getContentLength(string msg)
        {           
            int nCount = 0;
            
            // The length is the EUC-KR byte count: ASCII characters count 1 byte and Hangul
            // syllables 2. "안녕ab" gives 6, so a short message holds 80 ASCII characters or 40
            // Hangul syllables.
            byte[] arr = System.Text.Encoding.GetEncoding("euc-kr").GetBytes(msg);

            nCount = arr.Length;
            return nCount;            
        }

        private int byteLimit(string msg)
        {
            int byteLength = 0;

            if (m_msgType == "SHORT")
            {
                byteLength = 80;
                // Only short mode with non-empty text over 80 bytes is handled. The user can
                // switch to long mode, which costs 3 credits, or have the text trimmed.
                if (msg.Length > 0)
                {
                    if (getContentLength(msg) > byteLength)
                    {                        
                        if (MessageBoxResult.Yes == MsgBox.ShowYesNo("단문은 최대 80 Byte까지 가능합니다. 더 긴 메시지를 보내시려면 장문(MMS)을 이용하셔야 합니다.\n(장문은 3건이 차감됩니다.)\n\n장문으로 변경하시겠습니까?"))
                        {
                            // 버튼 클릭 이벤트
                            btnLongSms_Click(null, null);
                        }
                        else
                        {
                            // Trimming drops one UTF-16 character at a time from the end and
                            // measures again until the text fits; 41 Hangul syllables (82 bytes)
                            // lose one and stop at 80.
                            while (getContentLength(msg) > byteLength)
                            {
                                msg = msg.Substring(0, (msg.Length - 1));
                            }
                            // Writing the trimmed text raises TextChanged again, and that pass
                            // finds the text within the limit. The caret is then moved to the end,
                            // since setting Text resets it.
                            txtContent.Text = msg;
                            txtContent.SelectionStart = txtContent.Text.Length;
                            txtContent.Focus();
                        }
                    }
                }
                else if (m_msgType == "LONG")
                {
                    byteLength = 2000;
                }
            }

            // Returns 80 in short mode and 0 otherwise; the existing callers ignore the value.
            return byteLength;
        }

        private double getLeftSmsCnt()
        {
            JObject jobj = null;
            String sResult = string.Empty;
            String sCtime = DateTime.Now.ToString("yyyyMMddHHmmss");
            String sUsign = "";

            sUsign = webRequestProc.getUserSign(LoginWindow.loginPw, sCtime);

            string fuUrl = "get_cur_point.php";
            string fuParameters = "&uid={0}&usign={1}&ctime={2}";

            fuParameters = String.Format(fuParameters, LoginWindow.loginId, sUsign, sCtime);
            sResult = webRequestProc.GetWebPostResultSt(fuUrl, fuParameters, Encoding.UTF8, Encoding.UTF8);
            
            jobj = WebRequestProc.ParseResult(sResult);
            // A missing reply or pt field shows an error and returns 0, which leaves the balance
            // label unchanged. This is the value the send check compares against.
            if (jobj == null || jobj.GetValue("pt") == null)
            {
                MsgBox.ShowError("잔여 건수 조회 실패!", "SMS Sender");
                return 0;
            }
            
            // The pt value is shown as it is in the label and converted to a double for the credit
            // comparison in btnSendSms_Click.
            lblLeftCnt.Content = jobj.GetValue("pt").ToString();
            return Convert.ToDouble(jobj.GetValue("pt").ToString());
        }
        
    }
}
