using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Data;
using System.IO;
using System.Net;
using System.Text;

namespace lorlano
{
    class WebRequestProc
    {
        /// <summary>
        /// Read from settings on every call, so a changed ApiUrl applies to the next request. The
        /// service file name is appended directly, so ApiUrl must end where a file name can follow,
        /// e.g. with '/'.
        /// </summary>
        public static string URL { get { return Properties.Settings.Default.ApiUrl; } }

        /// <summary>
        /// The password itself is never sent. curTime must be the exact string posted as ctime, or
        /// the server cannot reproduce the hash.
        /// </summary>
        public string getUserSign(string pwd, string curTime)
        {
            //전송중 pwd 변경을 막기 위해 sha1 이중 암호화            
            return MjLib.Crypto.GetSHA1Hash(curTime + MjLib.Crypto.GetSHA1Hash(pwd));
        }

        #region # 회원사 -> 서버 webRequest
        /// <summary> 
        /// 데이터를 Post방식으로 전송하여 서버에서 작업을 처리하고 그 내용을 문자열로 가져옴
        /// </summary> 
        /// <param name="_url">데어타를 처리할 페이지 주소(ex:http://localhost/wcf_test.asp) </param> 
        /// <param name="_postData">전송할 데이타(ex:test=aa&test2=bb) </param> 
        /// <param name="_writeEncode">처리페이지로 데이타를 전송할때의 캐릭터셋-MS949 </param> 
        /// <param name="_readEncode">전송후 처리페이지에서 처리한 결과 페이지를 읽어올때의 캐릭터셋-UTF-8 </param> 
        /// <returns> 처리 결과 문자열 </returns> 
        /// 
        #region GetWebPostResult - 처리 결과를 문자열로 반환

        public string GetWebPostResultSt(string _url, string _postData, Encoding _writeEncode, Encoding _readEncode)
        {
            string sResult = string.Empty;
            try
            {
                byte[] _senddata = _writeEncode.GetBytes(_postData);
                WebRequest _webrequest = WebRequest.Create(URL + _url);
                _webrequest.Method = "POST";                      //전송방식 
                _webrequest.ContentType = "application/x-www-form-urlencoded";     //데이타 형식 
                _webrequest.ContentLength = _senddata.Length;     //보낼 데이타 길이 
                Stream _requeststream = _webrequest.GetRequestStream();     //요청 스트림 가져옴 
                _requeststream.Write(_senddata, 0, _senddata.Length);       //전송할 데이타 씀 
                _requeststream.Close();                              //닫기 
                WebResponse _webresponse = _webrequest.GetResponse();     //응답 가져옴 
                Stream _responsestream = _webresponse.GetResponseStream();    //응답 스트림 
                StreamReader _streamreader = new StreamReader(_responsestream, _readEncode); //스트림 리더 생성 
                sResult = _streamreader.ReadToEnd();             //결과 읽어옴 
                _streamreader.Close();                             //리더 닫기 
                _responsestream.Close();                            //스트림 닫기 
                _webresponse.Close();  //응답 닫기 

            }
            catch (Exception ex)
            {
                // The exception text takes the place of the response body. ParseResult turns such
                // text into null.
                return ex.ToString();
            }
            //처리결과 리턴 
            return sResult;
        }
        #endregion

        #region GetWebPostResult - 처리 결과를 DataTable로 반환

        public DataTable GetWebPostResultDt(string _url, string _postData, Encoding _writeEncode, Encoding _readEncode)
        {
            DataTable dtResult = new DataTable();
            string sResult = string.Empty;
            try
            {
                byte[] _senddata = _writeEncode.GetBytes(_postData);
                WebRequest _webrequest = WebRequest.Create(URL + _url);
                _webrequest.Method = "POST";                      //전송방식 
                _webrequest.ContentType = "application/x-www-form-urlencoded";     //데이타 형식 
                _webrequest.ContentLength = _senddata.Length;     //보낼 데이타 길이 
                Stream _requeststream = _webrequest.GetRequestStream();     //요청 스트림 가져옴 
                _requeststream.Write(_senddata, 0, _senddata.Length);       //전송할 데이타 씀 
                _requeststream.Close();                              //닫기 
                WebResponse _webresponse = _webrequest.GetResponse();     //응답 가져옴 
                Stream _responsestream = _webresponse.GetResponseStream();    //응답 스트림 
                StreamReader _streamreader = new StreamReader(_responsestream, _readEncode); //스트림 리더 생성 
                sResult = _streamreader.ReadToEnd();             //결과 읽어옴 
                // The response must be a JSON object whose "table" property holds an array of row
                // objects. If "table" is absent, GetValue returns null, ToString throws, and the
                // catch returns null.
                JObject joResp = JObject.Parse(sResult);                                        
                sResult = joResp.GetValue("table").ToString();
                // Column types are inferred from the JSON values, not declared by the caller.
                dtResult = JsonConvert.DeserializeObject<DataTable>(sResult);
                _streamreader.Close();                             //리더 닫기 
                _responsestream.Close();                            //스트림 닫기 
                _webresponse.Close();  //응답 닫기 

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                dtResult = null; // 실패는 null로 알림
            }
            //처리결과 리턴 
            return dtResult;
        }
        #endregion

        /// <summary>
        /// Returns the value after "key=" up to the next ';' or the end of the text. The key must
        /// be preceded by ';', so a key at the very start is not found. For example,
        /// "a=1;code=200;msg=ok" with "code" gives spos 3+6=9, epos 12, result "200".
        /// </summary>
        public static string WebResultParseData(string resultAllText, string skey)
        {

            int spos;
            int epos;
            spos = resultAllText.IndexOf(string.Format(";{0}=", skey));
            if (spos == -1)
            {
                return string.Empty;
            }

            spos = spos + skey.Length + 2;

            // An '=' that is the last character has no value.
            if (spos >= resultAllText.Length)
            {
                return string.Empty;
            }

            epos = resultAllText.IndexOf(";", spos);

            // The last pair has no trailing ';', so its value runs to the end.
            if (epos == -1)
            {
                epos = resultAllText.Length;
            }

            // Handles "key=;" with nothing between the '=' and the ';'.
            if (spos == epos)
            {
                return string.Empty;
            }

            return resultAllText.Substring(spos, epos - spos);
        }

        // GetWebPostResultSt의 결과를 JSON으로 읽음 - 요청이 실패했거나(예외 문자열) JSON이 아니면 null
        public static JObject ParseResult(string resultAllText)
        {
            try
            {
                return JObject.Parse(resultAllText);
            }
            catch (JsonException)
            {
                return null;
            }
        }

        public bool isServerCheckTime(bool bLocalTimeCheck = false, bool bSkipTimeSync = false)
        {
            string sTime = "";
            int iTime = 0;

            // The hour is unpadded and the minute padded to two digits, so 4:07 gives 407, 0:05
            // gives "005" = 5, and 5:01 gives 501.
            sTime = System.DateTime.Now.Hour.ToString() + System.DateTime.Now.Minute.ToString().PadLeft(2, '0');
            iTime = Convert.ToInt32(sTime);

            // Local time 4:00 through 5:00 inclusive returns false. Every other time returns true.
            if (iTime >= 400 && iTime <= 500)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        #endregion     
    }
}
