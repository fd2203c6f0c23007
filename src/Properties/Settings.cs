/*
 * Typed accessors over the .NET application settings store: each property reads or writes one
 * entry by its string key and casts the stored object back to the declared type. The user-scoped
 * entries hold the login id and password, three flags and two string collections, and are kept per
 * user and writable. ApiUrl is application-scoped and has only a getter. Default is one
 * synchronized instance created with the class, so every caller shares the same values, and
 * changes are written to disk only when the base class's Save is called.
 */
namespace lorlano.Properties
{
    /// <summary>
    /// 프로그램 설정 (로그인 정보, 문자함, 서버 주소)
    /// </summary>
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the instance so that reads and writes from several threads are
        /// serialized through one lock.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        /// <summary>
        /// XML of an empty serialized string array, so the two collection settings start as an
        /// empty collection rather than null.
        /// </summary>
        private const string EmptyStringCollection = "<?xml version=\"1.0\" encoding=\"utf-16\"?>\r\n<ArrayOfString xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" />";

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string LoginId
        {
            // Each key string must match its property's name, because the base class finds the
            // setting by that name; a mismatched key throws at runtime.
            get { return ((string)(this["LoginId"])); }
            set { this["LoginId"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string LoginPw
        {
            get { return ((string)(this["LoginPw"])); }
            set { this["LoginPw"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool LoginIdSave
        {
            get { return ((bool)(this["LoginIdSave"])); }
            set { this["LoginIdSave"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool LoginPwSave
        {
            get { return ((bool)(this["LoginPwSave"])); }
            set { this["LoginPwSave"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool AutoLogin
        {
            get { return ((bool)(this["AutoLogin"])); }
            set { this["AutoLogin"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(EmptyStringCollection)]
        public global::System.Collections.Specialized.StringCollection MySaveSmsContents
        {
            get { return ((global::System.Collections.Specialized.StringCollection)(this["MySaveSmsContents"])); }
            set { this["MySaveSmsContents"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(EmptyStringCollection)]
        public global::System.Collections.Specialized.StringCollection MyRecentSmsContents
        {
            get { return ((global::System.Collections.Specialized.StringCollection)(this["MyRecentSmsContents"])); }
            set { this["MyRecentSmsContents"] = value; }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://sms-api.example/api/")]
        public string ApiUrl
        {
            // Because the setting is application-scoped, it is read-only here and can only be
            // changed in the application's configuration file.
            get { return ((string)(this["ApiUrl"])); }
        }
    }
}
