/*
 * Shows one alarm rule in an editing page and writes the user's edits back to it. InitData copies
 * the Rule into the labels, entries and checkbox and must run first, because it stores the rule in
 * the page's rule field and in BindingContext, which the save, delete and back paths read. The
 * save button validates the inputs, SaveData copies the controls back into that same Rule object,
 * and the data source then stores it before the page navigates back. Delete asks for confirmation
 * in a popup first. Both paths leave the page through OnBackButtonPressed, which passes the rule
 * ID to the previous page.
 */
using AgriIotMaui.Model;
using CommunityToolkit.Maui.Views;
using System.Collections.ObjectModel;

namespace AgriIotMaui.Pages.System.Trigger
{
    /// <summary>
    /// 触发器详细页面
    /// </summary>
    public partial class TriggerDetailPage : ContentPage
    {
        /// <summary>
        ///  设备列表（应用层）
        /// </summary>
        public ObservableCollection<Triggers> contacts { get; set; }

        public TriggerDetailPage()
        {
            InitializeComponent();
            this.contacts = new ObservableCollection<Triggers>();
        }

        /// <summary>
        /// 初始化数据
        /// </summary>
        /// <param name="rule"></param>
        public void InitData(Rule rule)
        {
            this.rule = rule;
            // OnBackButtonPressed casts BindingContext back to Rule to read its ID, so this
            // assignment must happen before the user can save, delete or go back.
            BindingContext = rule;
            this.lbl_entryName.Text = rule.Name; //名称
            this.lbl_condition.Text = rule.StrCondition; //大于
            this.entry_a.Text = rule.ParamA.ToString();
            this.entry_b.Text = rule.ParamB.ToString() ;
            this.lbl_alert_content.Text = rule.Message; //报警内容
            // This first takes LevelStr as it is; the loop below replaces it with the name of the
            // level entry whose ID equals rule.Level. If no entry matches, LevelStr stays; if
            // several match, the last one wins.
            this.lbl_Level.Text = rule.LevelStr; //报警级别


            this.check_mesg.IsChecked = rule.BMessage;

            //报警级别
            for (int i = 0; i < b_levelList.Count; i++)
            {
                if (rule.Level == b_levelList[i].ID)
                {
                    this.lbl_Level.Text = b_levelList[i].Name;
                }
            }

            //触发设备
            this.lbl_DeviceName.Text = rule.DeviceName +"["+ rule.DeviceCode + "]"+ rule.PointName; 

            //触发条件类型
            if (rule.Condition == 5 || rule.Condition == 6)
            {
                this.stack_value.IsVisible = true;
                this.entry_a.IsVisible = this.entry_b.IsVisible = true;
            }
            else
            {
                this.stack_value.IsVisible = false;
            }
        }

        /// <summary>
        /// 保存
        /// </summary>
        private void SaveData()
        {
            // Every field is copied back onto the same Rule instance given to InitData, so the
            // caller's object changes even if the later server save fails.
            this.rule.Name = this.lbl_entryName.Text;
            this.rule.StrCondition = this.lbl_condition.Text;
            // The alert content label is written to Alarm here, while InitData filled it from
            // Message.
            this.rule.Alarm = this.lbl_alert_content.Text;
            this.rule.LevelStr = this.lbl_Level.Text;
            // Reverse lookup by display name: the level ID is taken from the entry whose Name
            // equals the label text. With no match, rule.Level keeps its earlier value.
            for (int i = 0; i < b_levelList.Count; i++)
            {
                if (b_levelList[i].Name == this.rule.LevelStr)
                {
                    this.rule.Level = b_levelList[i].ID;
                }
            }
            if (this.entry_a.Text == null || this.entry_a.Text == "")
            {
                this.entry_a.Text = "0";
            }
            this.rule.ParamA = Convert.ToDouble(this.entry_a.Text);

            // Same handling as A: empty becomes "0"; btnSave_Clicked has refused non-numeric text.
            if (this.entry_b.Text == null || this.entry_b.Text == "")
            {
                this.entry_b.Text = "0";
            }
            this.rule.ParamB = Convert.ToDouble(this.entry_b.Text);


            this.rule.BMessage = this.check_mesg.IsChecked;

            BasicDataSource basicDataSource = new BasicDataSource();
            // The contact list is checked against this employee list, which is fetched again on
            // every save.
            List<UserUS_RoleUserSave> employees = basicDataSource.CELL_USRoleUserSave();


            //报警联系人
            string linkList = "";
            // Only contacts whose LinkID matches an employee ID are kept, and the IDs are joined
            // with ";". The separator goes before every ID but the first one written, so the
            // string never ends with ";". An employee listed twice appears twice.
            for (int i = 0; i < this.contacts.Count; i++)
            {
                // Example: contacts with LinkIDs 3, 7, 9 and employees with IDs 3 and 9 give
                // "3;9". The contact with LinkID 7 is dropped, and the order of the contacts sets
                // the order in the string.
                for (int j = 0; j < employees.Count; j++)
                {
                    if (employees[j].ID == this.contacts[i].LinkID)
                    {
                        if (linkList == "")
                        {
                            linkList += employees[j].ID;
                        }
                        else
                        {
                            linkList += ";" + employees[j].ID;
                        }
                    }
                }
            }
            this.rule.LinkList = linkList;
        }

        /// <summary>
        /// Shared by the save and delete paths and reassigned each time a popup opens. The cancel
        /// button and DeleteRule close whichever popup this field holds at that moment.
        /// </summary>
        Popup popup;
        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void btnSave_Clicked(object sender, EventArgs e)
        {
            // Checks run in order: name, then condition, then level, then that A and B are numbers
            // (empty counts as 0). Only the first failing field gets a popup, and nothing is saved.
            if(lbl_entryName.Text == null || lbl_entryName.Text == "" )
            {
                // Each popup shows only a message and no buttons, and the handler returns at once,
                // so the rule stays unchanged until the user fixes the field and taps save again.
                popup = new Popup
                {
                    Content = new StackLayout
                    {
                        Padding = new Thickness(10, 5),
                        Children =
                        {
                            new Label
                            {
                                Text="请输入预警策略名称",
                                TextColor=Colors.Black,
                                FontSize=14,
                                HorizontalOptions=LayoutOptions.Center,
                                VerticalOptions=LayoutOptions.Center,
                            },
                        }
                    }
                };
                this.ShowPopup(popup);
                return;
            }
            else if(lbl_condition.Text==null || lbl_condition.Text == "")
            {
                popup = new Popup
                {
                    Content = new StackLayout
                    {
                        Padding = new Thickness(10, 5),
                        Children =
                        {
                            new Label
                            {
                                Text="请选择报警条件",
                                TextColor=Colors.Black,
                                FontSize=14,
                                HorizontalOptions=LayoutOptions.Center,
                                VerticalOptions=LayoutOptions.Center,
                            },
                        }
                    }
                };
                this.ShowPopup(popup);
                return;
            }
            else if (lbl_Level.Text == null || lbl_Level.Text == "")
            {
                popup = new Popup
                {
                    Content = new StackLayout
                    {
                        Padding = new Thickness(10, 5),
                        Children =
                        {
                            new Label
                            {
                                Text="请选择报警级别",
                                TextColor=Colors.Black,
                                FontSize=14,
                                HorizontalOptions=LayoutOptions.Center,
                                VerticalOptions=LayoutOptions.Center,
                            },
                        }
                    }
                };
                this.ShowPopup(popup);
                return;
            }
            else if ((!string.IsNullOrEmpty(entry_a.Text) && !double.TryParse(entry_a.Text, out _)) || (!string.IsNullOrEmpty(entry_b.Text) && !double.TryParse(entry_b.Text, out _)))
            {
                // A value counts as invalid only if it is non-empty and fails double.TryParse. For
                // example "abc" shows this popup, while "" passes and is later saved as 0.
                popup = new Popup { Content = new StackLayout { Padding = new Thickness(10, 5), Children = { new Label { Text = "请输入正确的触发值", TextColor = Colors.Black, FontSize = 14, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center } } } };
                this.ShowPopup(popup);
                return;
            }
            // SaveData updates the rule object in memory; the data source then stores it on the server.
            SaveData();
            await new BasicDataSource().CELLsaveRuleSingle(this.rule);
            // Only runs after the awaited save completes; if CELLsaveRuleSingle throws, the
            // exception leaves this async void handler and the page does not navigate.
            OnBackButtonPressed();
        }

        StackLayout labelStackLayout;
        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Remove_Tapped(object sender, TappedEventArgs e)
        {
            // The confirmation row holds the message label, a cancel button that only closes the
            // popup, and a delete button that runs DeleteRule. labelStackLayout keeps a reference
            // to that row.
            popup = new Popup
            {
                Content = new StackLayout
                {
                    Padding = new Thickness(10, 5),
                    Children =
                    {
                        ( labelStackLayout=new StackLayout{
                            HeightRequest=40,
                            Orientation=StackOrientation.Horizontal,
                            Children=
                            {
                                new Label
                                {
                                    Text="确定删除吗？",
                                    TextColor=Colors.Black,
                                    FontSize=14,
                                    VerticalOptions=LayoutOptions.Center,
                                    HorizontalOptions=LayoutOptions.FillAndExpand
                                },
                                new Button
                                {
                                    Text="取消",
                                    BackgroundColor=Colors.Transparent,
                                    TextColor=Colors.Red,
                                    FontSize=14,
                                    Command=new Command(()=>popup.Close())
                                },
                                new Button
                                {
                                    Text="删除",
                                    TextColor=new Color(50, 172, 56, 255),
                                    BackgroundColor=Colors.Transparent,
                                    FontSize=14,
                                    Command=new Command(()=>DeleteRule())
                                },
                            }
                        }),
                    }
                }

            };
            this.ShowPopup(popup);
            // This calls the base ContentPage method, not this page's override, so the Shell
            // navigation in the override does not run here and the page stays under the popup.
            base.OnBackButtonPressed();
        }

        /// <summary>
        /// 删除报警预警
        /// </summary>
        async void DeleteRule()
        {
            popup.Close();
            BasicDataSource basicDataSource = new BasicDataSource();
            // The rule ID is sent as a string. Only a return value of exactly 1 leads back to the
            // previous page; any other value leaves the user on this page, and the popup has
            // already been closed.
            int value = await basicDataSource.CELLdeleteRuleSingle(this.rule.ID.ToString());
            if (value == 1)
            {
                OnBackButtonPressed();
            }
        }
        #region back

        /// <summary>
        /// 点击物理返回键
        /// </summary>
        /// <returns></returns>
        protected override bool OnBackButtonPressed()
        {
            // Throws if BindingContext is not a Rule, so InitData must have run before the back
            // button, the header back button or a save or delete can reach this code.
            Rule rule = (Rule)BindingContext;
            string selector = rule.ID.ToString();//当前选中的
            Dispatcher.Dispatch(async () =>
            {
                // The 350 ms delay lets a popup that was just closed finish before the Shell
                // navigation starts.
                await Task.Delay(350);
                // The route "../" goes up one level, and the selector query passes the current
                // rule ID to the previous page.
                await Shell.Current.GoToAsync($"../?selector={selector}");
            });
            // Returning true tells MAUI the back press is handled, so the default back navigation
            // does not run and only the dispatched GoToAsync moves back.
            return true;
        }


        /// <summary>
        /// 点击头部返回
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void IbtnBack_Click(object sender, TappedEventArgs e)
        {
            // Goes back the same way as the hardware back button, passing the "selector" query.
            OnBackButtonPressed();
        }
        #endregion
    }
}
