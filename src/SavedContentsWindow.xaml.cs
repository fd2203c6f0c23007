/*
 * Lets the user pick, keep or delete short text messages held in two application settings lists,
 * one for saved messages and one for recent ones. searchSavedSmsContents rebuilds a three-column
 * grid of text boxes from whichever list m_SavedMsgKind names, tagging each box with its list
 * index. Focusing a box records its text and index, which the delete, save and confirm buttons
 * then use. Confirm returns the recorded text to the caller through sendEvent and closes the
 * window.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using MjLib;

namespace lorlano
{
    /// <summary>
    /// SavedContentsWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SavedContentsWindow : Window
    {
        /// <summary>
        /// Text of the most recently focused box; it keeps that value after focus leaves and is not
        /// reset by a rebuild.
        /// </summary>
        private string m_content = "";
        /// <summary>
        /// Either SAVED or RECENT; it decides which settings list delete and rebuild work on.
        /// </summary>
        private string m_SavedMsgKind = "";
        private TextBox[] m_txtContents;
        /// <summary>
        /// Index of the focused box in the current list, or -1 when nothing has been picked since
        /// the last rebuild.
        /// </summary>
        private int m_Idx;

        public delegate void SavedContents_EventHandler(string sResult);
        public event SavedContents_EventHandler sendEvent;

        public SavedContentsWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Opening always starts on the saved list, with the save button disabled.
            btnMySms_Click(null, null);
        }

        private void txtContents_IsFocused(object sender, RoutedEventArgs e)
        {
            TextBox obj = (TextBox)sender;
            // The Tag was set to the box's list index when the grid was built, so it maps straight
            // back to the settings list.
            int tag = Convert.ToInt32(obj.Tag);
            // The text is captured when focus arrives, so edits typed into the box afterwards are
            // not in m_content until it is focused again.
            m_content = obj.Text;
            m_Idx = tag;


            Brush bgBrush;
            // A gradient with a single stop paints the box in one flat color, here marking the
            // selected box.
            bgBrush = new LinearGradientBrush()
            {
                GradientStops = { new GradientStop() { Color = Colors.LightBlue, Offset = 0.5 } }
            };
            this.m_txtContents[tag].Background = bgBrush;
        }

        private void txtContents_LostFocused(object sender, RoutedEventArgs e)
        {
            TextBox obj = (TextBox)sender;
            int tag = Convert.ToInt32(obj.Tag);


            Brush bgBrush;
            bgBrush = new LinearGradientBrush()
            {
                GradientStops = { new GradientStop() { Color = Colors.LightGray, Offset = 0.5 } }
            };
            // Restores the same light gray every box gets when the grid is built.
            this.m_txtContents[tag].Background = bgBrush;
        }

        private void btnMySms_Click(object sender, RoutedEventArgs e)
        {
            m_SavedMsgKind = "SAVED";
            // Save is enabled only while the recent list is shown, since it copies a recent
            // message into the saved list.
            btnSave.IsEnabled = false;
            searchSavedSmsContents(m_SavedMsgKind);
            
        }

        private void btnRecentSms_Click(object sender, RoutedEventArgs e)
        {
            m_SavedMsgKind = "RECENT";
            btnSave.IsEnabled = true;
            searchSavedSmsContents(m_SavedMsgKind);
        }

        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            // Each message has exactly one child text box, so zero children means the current list
            // is empty.
            if (grid.Children.Count == 0)
            {
                MsgBox.ShowInformation("저장된 문자가 없습니다.", "SMS Center");
                return;
            }
            if (grid.Children.Count != 0) 
            {
                // A rebuild sets m_Idx to -1, so the user must focus a box in the list now shown.
                if (m_Idx < 0)
                {
                    MsgBox.ShowInformation("삭제할 메시지를 선택하세요.", "SMS Center");
                    return;
                }
                MessageBoxResult result = MsgBox.ShowYesNo("선택한 메시지를 삭제하시겠습니까?", "SMS Center", false);
                if (result == MessageBoxResult.Yes)
                {
                    if (m_SavedMsgKind == "SAVED")
                    {
                        // Removing an index shifts later items down, e.g. deleting 1 of 3 moves
                        // item 2 to 1; the rebuild then retags the boxes and clears the selection.
                        Properties.Settings.Default.MySaveSmsContents.RemoveAt(m_Idx);
                        Properties.Settings.Default.Save();
                        searchSavedSmsContents(m_SavedMsgKind);
                    }
                    else if (m_SavedMsgKind == "RECENT")
                    {
                        Properties.Settings.Default.MyRecentSmsContents.RemoveAt(m_Idx);
                        Properties.Settings.Default.Save();
                        searchSavedSmsContents(m_SavedMsgKind);
                    }
                }
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Adds whatever was last focused; if no box has been focused since the window opened,
            // an empty string is added.
            Properties.Settings.Default.MySaveSmsContents.Add(m_content);
            Properties.Settings.Default.Save();            
            MsgBox.ShowInformation("내 문자함에 보관하였습니다.", "SMS Center");

        }

        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {
           // message 결과에 출력
            sendEvent(m_content);
            Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void searchSavedSmsContents(string pSettingFlag)
        {
            
            grid.RowDefinitions.Clear();
            grid.ColumnDefinitions.Clear();
            grid.Children.Clear();
            // Clearing the selection here keeps a stale index from removing the wrong item in the
            // new list.
            m_Idx = -1; // 새 목록에서는 다시 선택
            
            // sTemp stays null for any flag other than SAVED or RECENT.
            string[] sTemp = null;
            if (pSettingFlag == "SAVED")
            {
                sTemp = Properties.Settings.Default.MySaveSmsContents.Cast<string>().ToArray();
            }
            else if (pSettingFlag == "RECENT")
            {
                sTemp = Properties.Settings.Default.MyRecentSmsContents.Cast<string>().ToArray();
            }
            m_txtContents = new TextBox[sTemp.Length];

            ColumnDefinition colDef = new ColumnDefinition();
            colDef.MinWidth = 100;
            ColumnDefinition colDef2 = new ColumnDefinition();
            colDef2.MinWidth = 100;
            ColumnDefinition colDef3 = new ColumnDefinition(); 
            colDef3.MinWidth = 100;
            grid.ColumnDefinitions.Add(colDef);
            grid.ColumnDefinitions.Add(colDef2);
            grid.ColumnDefinitions.Add(colDef3);
            // Each row is capped at 75 in height.
            for (int i = 0; i < sTemp.Length; i++)
            {
                RowDefinition rowDef = new RowDefinition();
                rowDef.MaxHeight = 75;
                grid.RowDefinitions.Add(rowDef);                        
            }

            // k is the column and cycles 0, 1, 2, matching i % 3; for example, i = 4 lands in row
            // 1, column 1.
            int k = 0;
            for (int i = 0; i < sTemp.Length; i++)
            {
                if (k == 3)
                {
                    k = 0;
                }
           
                m_txtContents[i] = new TextBox();
                m_txtContents[i].VerticalContentAlignment = VerticalAlignment.Center;
                Thickness margin = m_txtContents[i].Margin;
                margin.Left = 5;
                margin.Bottom = 5;
                // Only the third box in each row gets a right margin, keeping the grid's right
                // edge padded.
                if ((i + 1) % 3 == 0)
                {
                    margin.Right = 5;
                }

                m_txtContents[i].Margin = margin;
                Grid.SetRow(m_txtContents[i], i / 3);
                Grid.SetColumn(m_txtContents[i], k);


                k++;
                m_txtContents[i].Text = sTemp[i];
                m_txtContents[i].Tag = i;
                m_txtContents[i].Name = "txtContents" + i.ToString();
                grid.Children.Add(m_txtContents[i]);            
                m_txtContents[i].Width = 110;
                m_txtContents[i].Height = 65;
                Brush bgBrush;
                bgBrush = new LinearGradientBrush()
                {
                    GradientStops = { new GradientStop() { Color = Colors.LightGray, Offset = 0.5 } }
     
                };
                this.m_txtContents[i].Background = bgBrush;
                m_txtContents[i].AcceptsReturn = true;
                m_txtContents[i].AcceptsTab = true;
                m_txtContents[i].VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
                // Handlers are attached to each new box; the old boxes were dropped from the grid
                // by the clear at the top.
                m_txtContents[i].GotFocus += new RoutedEventHandler(this.txtContents_IsFocused);
                m_txtContents[i].LostFocus += new RoutedEventHandler(this.txtContents_LostFocused);                          

            }           

           


        }
    }
}
