/*
 * Login window for the SMS sending program. WPF raises Loaded before ContentRendered, so the
 * checkboxes are restored from application settings first; the saved id, password and auto-login
 * are then applied on render, and a notice page is loaded. Login checks that the fields are
 * filled, sends a signed request to login.php through WebRequestProc, and on success opens
 * MainWindow and closes this window. Closing always saves the checkbox choices and credentials to
 * settings and copies the entered id and password into static fields. Three failed attempts close
 * the window.
 */
using DevExpress.Xpf.Grid;
using MjLib;
using Newtonsoft.Json.Linq;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Navigation;
using System.Diagnostics;
using System.Windows.Markup;

namespace lorlano
{
    public partial class LoginWindow : Window
    {        
        /// <summary>
        /// Static, so the account stays readable after this window is gone; filled in
        /// Window_Closing.
        /// </summary>
        public static string loginId = "";
        public static string loginPw = "";

        /// <summary>
        /// Failed login attempts; IsLoginOk closes the window when this reaches exactly 3.
        /// </summary>
        private int m_iCntClick = 0;
        
        WebRequestProc webRequestProc = new WebRequestProc();                

        public LoginWindow()
        {
            InitializeComponent();            
            
            // 중복 실행 방지
            Process[] processes = System.Diagnostics.Process.GetProcessesByName("lorlano");
            // GetProcessesByName also returns the current process, so a count above one means
            // another instance is running.
            if (processes.Length > 1)
            {
                MessageBox.Show("문자 전송프로그램이 이미 실행중입니다.");
                this.Close();                
            }
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {    
            // 공지사항 접속
            this.webNotice.Navigate(new Uri("http://sms-vendor.example/sms/sms_notice.php"));
                        
            // ID, PWD, 자동로그인 세팅
            if(chkSaveId.IsChecked==true)
                txtUserId.Text = lorlano.Properties.Settings.Default.LoginId;            

            // These checkboxes were already set from settings in Window_Loaded, so they reflect
            // the user's saved choices.
            if (chkSavePwd.IsChecked == true)            
                txtPassword.Password = lorlano.Properties.Settings.Default.LoginPw;                        

            // Raising ClickEvent runs btnLogin_Click with the restored id and password, so
            // auto-login goes through the same empty-field checks.
            if (chkAutoLogin.IsChecked == true)            
                btnLogin.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));            
        }

        private void webNotice_LoadCompleted(object sender, NavigationEventArgs e)
        {   
            // 공지사항 스크롤바 제거                    
            WebBrowser wb = sender as WebBrowser;            
            // execScript runs script inside the loaded page; hiding body overflow removes the
            // notice's scrollbars.
            wb.InvokeScript("execScript", new object[] { "document.body.style.overflow ='hidden'", "JavaScript" });                                    
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {            
            chkSaveId.IsChecked = lorlano.Properties.Settings.Default.LoginIdSave;   
            chkSavePwd.IsChecked = lorlano.Properties.Settings.Default.LoginPwSave;   
            chkAutoLogin.IsChecked = lorlano.Properties.Settings.Default.AutoLogin;                        
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {

            lorlano.Properties.Settings.Default.LoginId = txtUserId.Text;
            // The password is stored only when save-password is checked, otherwise blanked; the id
            // is always stored but only restored when save-id is checked.
            lorlano.Properties.Settings.Default.LoginPw = chkSavePwd.IsChecked == true ? txtPassword.Password : "";
            lorlano.Properties.Settings.Default.LoginIdSave = chkSaveId.IsChecked == true;
            lorlano.Properties.Settings.Default.LoginPwSave = chkSavePwd.IsChecked == true;
            lorlano.Properties.Settings.Default.AutoLogin = chkAutoLogin.IsChecked == true;            
            lorlano.Properties.Settings.Default.Save();

            // 문자전송시 사용할 계정
            loginId = txtUserId.Text;
            // These are set on every close, including after a failed login or the Close button.
            loginPw = txtPassword.Password;
        }

        

        private void btnLogin_Click(object sender, RoutedEventArgs e)
        {
            if (txtUserId.Text.Trim().Equals(""))
            {
                MessageBox.Show("아이디를 입력하세요.");
                return;
            }
            if (txtPassword.Password.Trim().Equals(""))
            {
                MessageBox.Show("비밀번호를 입력하세요.");
                return;
            }
            // IsLoginOk and GetRegistrationInfo show their own messages, so this branch only
            // refocuses the id box.
            if (!IsLoginOk(txtUserId.Text, txtPassword.Password))
            {
                txtUserId.Focus();
                return;
            }

            MainWindow wndMain = new MainWindow();
            wndMain.Show();
            // Close raises Window_Closing, which saves settings and fills loginId and loginPw.
            this.Close();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }    

        private void btnPrice_Click(object sender, RoutedEventArgs e)
        {            
            System.Diagnostics.Process.Start("http://sms-vendor.example/html/millennium/programbanner/sms_price.html");
        }

        private void btnDownload_Click(object sender, RoutedEventArgs e)
        {            
            if (MessageBoxResult.Yes == MsgBox.ShowYesNo("[발신번호 사전 등록 동의서]를 다운로드 하시겠습니까?",
                 "SMS Sender", false))
            {
                System.Diagnostics.Process.Start("IEXPLORE.EXE", "http://www.sms-vendor.example/download/agree_sms.pdf");
            }
        }

        #region Login

        /// <summary>
        /// Any false from GetRegistrationInfo counts as a failure; for example, the third failure
        /// shows a message and closes the window but still returns false.
        /// </summary>
        private bool IsLoginOk(string uid, string upwd)
        {
            string result;
            int errno;

            if (!GetRegistrationInfo(uid, upwd, out result, out errno, "060"))
            {
                m_iCntClick++;
                if (m_iCntClick == 3)
                {
                    MessageBox.Show("3회이상 일치하지 않아 프로그램이 종료됩니다.");
                    Close();
                }
                return false;
            }
            else
            {
                return true;
            }

        }
        /// <summary>
        /// 로그인 점검
        /// </summary>
        private bool GetRegistrationInfo(string id, string pwd, out string result, out int errno, string appId = "000")
        {
            JObject joResp = null;
            result = string.Empty;
            errno = 0;

            // A 14-digit local timestamp; the same value goes into the signature and the ctime
            // parameter, so both describe one moment.
            string currentTime = DateTime.Now.ToString("yyyyMMddHHmmss");            

            string userSign = "";            
            
            userSign = webRequestProc.getUserSign(pwd, currentTime);            

            string method = "login.php";
            // The password itself is not sent, only the id, the signature built from it and the
            // timestamp.
            string parameter = string.Format("&uid={0}&usign={1}&ctime={2}", id, userSign, currentTime);
            result = webRequestProc.GetWebPostResultSt(method, parameter, System.Text.Encoding.UTF8, System.Text.Encoding.UTF8);
          
            joResp = WebRequestProc.ParseResult(result);
            // 0이 아니면(응답을 읽지 못해도) 로그인 실패
            if (joResp == null || (string)joResp["cd"] != "0")
            {
                string message = "";
                message = (string)joResp?["msg"] ?? "로그인 실패!";
                MjLib.MsgBox.ShowInformation(message, "SMS Sender");

                return false;
            }
            else // 로그인 성공
            {
                // 서버 체크 시간
                if (!webRequestProc.isServerCheckTime(false, false))
                {
                    MjLib.MsgBox.ShowInformation("죄송합니다. 지금은 서버점검 시간입니다.\n매일 오전 04시 ~ 05시(1시간)은\n문자전송 서비스의 정기점검 시간입니다.\n잠시후 이용 바랍니다.",
                        "SMS Sender");
                    this.Close();
                    return false;
                }

                return true;
            }
        }
        #endregion
    }
}
