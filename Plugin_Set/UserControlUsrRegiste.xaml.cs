/*
 * A WPF control that holds both a login form and a registration form and shows only one of them at
 * a time. SwitchWindow flips the two grids and sets the title and focus. Registration fields are
 * checked as each loses focus, setting private flags, and the submit button combines those flags
 * with a second full check before calling ServiceUserLogin on a background task. Service calls run
 * off the UI thread, and every UI change they cause goes back through Dispatcher.Invoke. On
 * success the user is put in Global.CurrentUser and saved through ValvanixUserDal, and the result
 * dialogs raise SignCompleted; the exit button and the Escape or Back key raise
 * OperationCompleted.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Plugin_Set.Service;
using Plugin_User;
using SystemCommon;
using SystemCommon.SysControl;
using SystemData.Model;

namespace Plugin_Set
{
    /// <summary>
    /// UserControlUsrRegiste.xaml 的交互逻辑
    /// </summary>
    public partial class UserControlUsrRegiste : UserControl
    {
        /// <summary>
        /// Starts on the login form and generates a first captcha, so RegValidCode is set before
        /// any registration input can be checked against it.
        /// </summary>
        public UserControlUsrRegiste()
        {
            InitializeComponent();
            // False selects the login grid; the registration grid stays collapsed until
            // BtnSwtichToSignClick calls SwitchWindow(true).
            SwitchWindow(false);

            //绑定PasswordBox的密码小键盘
            QwertyPasswordBoxHelper.BindPasswordBoxEvent(qwertyKeyboard, this.txtLoginPwd, this.txtRegPwd, this.txtRegPwdConfirm);

            //注册窗口绑定验证码
            bindRegValidateCode();
        }

        /// <summary>
        /// 注册成功后继续登录
        /// </summary>
        public EventHandler SignCompleted { get; set; }

        /// <summary>
        /// 点击返回按钮委托
        /// </summary>
        public EventHandler OperationCompleted { get; set; }

        /// <summary>
        /// 是否处于登录窗口
        /// </summary>
        public bool IsInSignInWindows { get; set; }

        #region 窗口切换相关方法

        /// <summary>
        /// 设置窗口标题
        /// </summary>
        [Description("设置窗口标题")]
        public void SetGridTitle(bool isRegisteWindow)
        {
            this.txtTitle.Text = isRegisteWindow ? "信息注册" : "登录";
        }

        /// <summary>
        /// 切换窗口
        /// </summary>
        [Description("切换窗口")]
        public void SwitchWindow(bool isRegisteWindow)
        {
            // signInGrid is the registration form and loginGrid the login form, so exactly one of
            // them is visible after each call.
            this.signInGrid.Visibility = isRegisteWindow ? Visibility.Visible : Visibility.Collapsed;
            this.loginGrid.Visibility = isRegisteWindow ? Visibility.Collapsed : Visibility.Visible;
            SetGridTitle(isRegisteWindow);
            // Focus goes to the first text box of whichever form was just made visible.
            SetWindowFocus(isRegisteWindow);
        }

        /// <summary>
        /// 设置窗口初始焦点
        /// </summary>
        [Description("设置窗口初始焦点")]
        public void SetWindowFocus(bool isRegisteWindow)
        {
            if (isRegisteWindow)
                this.txtRegUserName.Focus();
            else
                this.txtLoginUserName.Focus();
        }

        /// <summary>
        /// 显示登录注册：失败信息
        /// </summary>
        [Description("显示登录注册：失败信息")]
        public void DisplayFailureMsg(string strMsg, string errorMsg = null)
        {
            // Builds a fresh failure control and dialog on each call, so nothing carries over
            // between failures.
            UserControlUsrLoginfailure successDisControl = new UserControlUsrLoginfailure();
            successDisControl.SetContent(strMsg,errorMsg);
            ModalDialog dialog = new ModalDialog(true, false, true);

            // The on-screen A button sends Key.B to the dialog, so it takes whatever path the
            // dialog gives the B key rather than raising PressA.
            successDisControl.btnA.Click += (oo, ee) => { dialog.KeyClick(Key.B); };
            dialog.Content = successDisControl;
            dialog.ShowFullScreenDialog();
        }
        #endregion

        #region 窗口关闭控件处理
        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            //触发操作结束委托
            if (OperationCompleted != null)
                OperationCompleted(null, null);
        }

        private void UserControl_KeyDown(object sender, KeyEventArgs e)
        {
            // Arrow keys only play the select sound and are left unhandled, so focus navigation
            // still happens.
            if (e.Key == Key.Up || e.Key == Key.Down || e.Key == Key.Right || e.Key == Key.Left)
                AudioHelper.Play(SysAudio.Select);
            if (e.Key == Key.Escape || e.Key == Key.Back)
            {
                if (OperationCompleted != null)
                    OperationCompleted(null, null);

                // Marking the event handled stops Escape or Back from bubbling to parent elements
                // after OperationCompleted has run.
                e.Handled = true;
            }
        }

        #endregion
        #region 注册相关

        /// <summary>
        /// 注册验证码
        /// </summary>
        [Description("注册验证码")]
        private string RegValidCode { get; set; }
        /// <summary>
        /// 标识注册信息是否正确
        /// </summary>
        [Description("标识注册信息是否正确")]
        private bool IsRegisteInfoValid
        {
            get
            {
                // Every flag starts false and is set only by its field's LostFocus handler, so
                // registration is refused until each of the five fields has lost focus at least
                // once and passed.
                var isValid = (this._isValidateCodeValid && this._isPwdValid && this._isPwdConfirmValid && this._isUserNameVaild && this._isEmailValid);
                return isValid;
            }
        }

        /// <summary>
        /// 生成注册验证码图片
        /// </summary>
        [Description("生成注册验证码图片")]
        private void bindRegValidateCode()
        {
            // Item1 is the code text and Item2 the image stream; keeping the text in RegValidCode
            // is what later captcha checks compare against.
            var validateCode = getValidateImg();
            RegValidCode = validateCode.Item1;
            // The stream is wrapped in a BitmapFrame and shown as the button's content, so the
            // captcha image is also the button that regenerates it.
            var bit = BitmapFrame.Create(validateCode.Item2);
            var imgValidateCode = new Image()
            {
                Stretch = Stretch.UniformToFill,
                Source = bit
            };
            btnValidateCode.Content = imgValidateCode;
        }

        /// <summary>
        /// 获取验证码
        /// </summary>
        /// <returns>Item1:验证码的字符,Item2：生成图片的流</returns>
        private Tuple<string, System.IO.Stream> getValidateImg()
        {
            // ValidCodeHelper is given 5 and CodeType.Number; the result tuple is returned
            // unchanged.
            var validCode = new ValidCodeHelper(5, ValidCodeHelper.CodeType.Number);
            var validateCode = validCode.GetCheckCodeImg();
            return validateCode;
        }

        /// <summary>
        /// 初始化注册时
        /// </summary>
        private bool _isUserNameVaild { get; set; }
        private bool _isPwdValid { get; set; }
        private bool _isPwdConfirmValid { get; set; }
        private bool _isValidateCodeValid { get; set; }
        private bool _isEmailValid { get; set; }

        /// <summary>
        /// 用户名失去焦点时验证
        /// </summary>
        private void TxtRegUserName_OnLostFocus(object sender, RoutedEventArgs e)
        {
            // The flag is set true first and cleared on each failing path, so the last run of the
            // check decides its value.
            this._isUserNameVaild = true;
            // The lower bound counts untrimmed text and the upper bound trimmed text; "  ab "
            // (length 5) passes the first test and trimmed length 2 is not above 15, so it passes,
            // while "ab" fails.
            if (string.IsNullOrWhiteSpace(this.txtRegUserName.Text) || this.txtRegUserName.Text.Length < 3 || this.txtRegUserName.Text.Trim().Length > 15)
            {
                this.txtRegUserNameMsg.Text = "用户名格式错误、名字必须大于3位右小于15位。";
                this._isUserNameVaild = false;
                return;
            }

            string userName = this.txtRegUserName.Text.Trim();
            ucLoading.IsActive = true;
            // The uniqueness check runs on a worker thread; until its reply arrives the flag stays
            // true from the synchronous check.
            Task.Factory.StartNew((Action)(() =>
            {
                try
                {
                    bool ret = ServiceUserLogin.CheckUserName(userName);
                    // Controls can only be touched on the UI thread, so the result is marshalled
                    // back before the spinner and message change.
                    this.Dispatcher.Invoke((Action)delegate
                    {
                        this.ucLoading.IsActive = false;
                        // A false reply means the name is taken; it clears the flag so
                        // IsRegisteInfoValid blocks submission.
                        if (!ret)
                        {
                            this.txtRegUserNameMsg.Text = "该用户名已经文注册，请重试。";
                            _isUserNameVaild = false;
                            return;
                        }
                        this.txtRegUserNameMsg.Text = null;
                    });
                }
                catch (Exception)
                {
                    // If the service throws, the spinner stops and the message is cleared while
                    // the flag keeps the true value set earlier.
                    this.Dispatcher.Invoke((Action)delegate
                    {
                        this.ucLoading.IsActive = false;
                        this.txtRegUserNameMsg.Text = null;
                    });
                }
            }));
        }

        /// <summary>
        /// 关于Email的正则表达式校验没有最准确的
        /// </summary>
        [Description("关于Email的正则表达式校验没有最准确的")]
        [Obsolete]
        private void txtRegEmail_OnLostFocus(object sender, RoutedEventArgs e)
        {
            // This handler is the only place _isEmailValid becomes true, so registration stays
            // blocked unless it has run.
            this._isEmailValid = true; 
            try
            {
                if (string.IsNullOrWhiteSpace(this.txtRegEmail.Text))
                {
                    // Only emptiness is checked locally; whether the address is free is left to
                    // the server check below.
                    this.txtEmailMsg.Text = "邮箱不易空，请检查格式。";
                    _isEmailValid = false;
                    return;
                }

                string email = this.txtRegEmail.Text.Trim();
                ucLoading.IsActive = true;
                Task.Factory.StartNew((Action)(() =>
                {
                    try
                    {
                        // CheckUserEmail runs on the worker thread; a false reply marks the
                        // address as taken.
                        bool ret = ServiceUserLogin.CheckUserEmail(email);
                        this.Dispatcher.Invoke((Action)delegate
                        {
                            this.ucLoading.IsActive = false;
                            if (!ret)
                            {
                                this.txtEmailMsg.Text = "邮箱已经被占用，请重试。";
                                _isEmailValid = false;
                                return;
                            }
                            this.txtEmailMsg.Text = null;
                        });
                    }
                    catch (Exception)
                    {
                        // A service exception clears the message and leaves the flag true, just as
                        // the user name check does.
                        this.Dispatcher.Invoke((Action)delegate
                        {
                            this.ucLoading.IsActive = false;
                            this.txtEmailMsg.Text = null;
                        });
                    }
                }));
            }
            catch (Exception ex) { LogHelper.Error(ex, ""); }
        }

        /// <summary>
        /// 密码失去焦点时验证
        /// </summary>
        private void TxtRegPwd_OnLostFocus(object sender, RoutedEventArgs e)
        {
            this._isPwdValid = true;
            // Same mixed trimming as the user name: the lower bound of 6 counts raw characters,
            // the upper bound of 15 counts trimmed ones.
            if (string.IsNullOrWhiteSpace(this.txtRegPwd.Password) || this.txtRegPwd.Password.Length < 6 || this.txtRegPwd.Password.Trim().Length > 15)
            {
                this.txtRegPwdMsg.Text = "密码格式不正确，密码必须保存6位到15位之间。";
                _isPwdValid = false;
                return;
            }
            this.txtRegPwdMsg.Text = null;
        }

        /// <summary>
        /// 密码确认失去焦点时验证
        /// </summary>
        private void txtRegPwdConfirm_OnLostFocus(object sender, RoutedEventArgs e)
        {
            _isPwdConfirmValid = true;
            // Both passwords are compared after trimming, so "abc123 " and "abc123" match, in line
            // with the trimmed password later sent to the service.
            if (this.txtRegPwd.Password.Trim() != this.txtRegPwdConfirm.Password.Trim())
            {
                this.txtRegPwdConfirmMsg.Text = "密码与密码确认不匹配，请重试。";
                _isPwdConfirmValid = false;
                return;
            }
            this.txtRegPwdConfirmMsg.Text = null;
        }

        /// <summary>
        /// 验证码失去焦点时验证
        /// </summary>
        private void txtValidateCode_OnLostFocus(object sender, RoutedEventArgs e)
        {
            _isValidateCodeValid = true;
            // The non-short-circuit | runs both tests; an empty box or any text that differs from
            // RegValidCode after trimming fails.
            if (string.IsNullOrWhiteSpace(this.txtValidateCode.Text) | this.RegValidCode != this.txtValidateCode.Text.Trim())
            {
                this.txtValidateCodeMsg.Text = "验证码不正确，请重试。";
                _isValidateCodeValid = false;
                return;
            }
            this.txtValidateCodeMsg.Text = null;
        }

        /// <summary>
        /// 检查输入的信息是否正确
        /// </summary>
        [Description("检查输入的信息是否正确")]
        private bool checkRegisteInfo()
        {
            // The four messages are cleared before checking so only this run's results show; the
            // confirm message is not cleared here.
            txtValidateCodeMsg.Text = null;
            this.txtEmailMsg.Text = null;
            this.txtRegPwdMsg.Text = null;
            this.txtRegUserNameMsg.Text = null;

            bool isValid = true;
            // Every test below runs regardless of earlier failures, so all failing fields get a
            // message in a single pass.
            if (string.IsNullOrWhiteSpace(this.txtValidateCode.Text))
            {
                this.txtValidateCodeMsg.Text = "验证码不能为空。";
                isValid = false;
            }

            // The confirm match is only checked when a password was entered; an empty password
            // passes here and relies on _isPwdValid.
            if (!string.IsNullOrWhiteSpace(this.txtRegPwd.Password) && this.txtRegPwd.Password.Trim() != this.txtRegPwdConfirm.Password.Trim())
            {
                this.txtRegPwdConfirmMsg.Text = "密码与密码确认不匹配，请重试。";
                isValid = false;
            }
            if (string.IsNullOrWhiteSpace(this.txtRegUserName.Text) || this.txtRegUserName.Text.Length < 3)
            {
                this.txtRegUserNameMsg.Text = "用户名格式错误、工号必须大于3位。";
                isValid = false;
            }

            // Re-compares against the current RegValidCode, which catches a captcha regenerated
            // after _isValidateCodeValid was set; for an empty box this message overwrites the one
            // set above.
            if (string.IsNullOrWhiteSpace(this.txtValidateCode.Text) || this.RegValidCode != this.txtValidateCode.Text.Trim())
            {
                this.txtValidateCodeMsg.Text = "验证码不正确，请重试。";
                isValid = false;
            }
            return isValid;
        }

        /// <summary>
        /// 注册操作
        /// </summary>
        private void registeValvanixUser(ValvanixUser user)
        {
            // The whole registration runs on a worker thread; each UI change goes through
            // Dispatcher.Invoke, which blocks the worker until the UI thread has applied it.
            Task.Factory.StartNew((Action)(() =>
            {
                this.Dispatcher.Invoke((Action)(() =>
                {
                    this.ucLoading.IsActive = true;
                }));
                // Registe is called on the worker thread so the UI stays responsive while the
                // spinner is on.
                var ret = ServiceUserLogin.Registe(user);
                //主线停等异步操作
                this.Dispatcher.Invoke((Action)(() =>
                {
                    this.ucLoading.IsActive = false;
                }));
                if (ret.IsSuccessful)
                {
                    //主线停等异步操作
                    this.Dispatcher.Invoke((Action)(() =>
                    {
                        //保存LaraCoin
                        user.ValvanixCoin = ret.ValvanixCoinQty;
                        // CurrentUser is built again from the text boxes rather than from the user
                        // argument, with the coin count the service returned.
                        Global.CurrentUser = new ValvanixUser()
                        {
                            Name = this.txtRegUserName.Text.Trim(),
                            Password = this.txtRegPwd.Password.Trim(),
                            Email = this.txtRegEmail.Text.Trim(),
                            ValvanixCoin = ret.ValvanixCoinQty
                        };
                        //显示注册成功提示窗口
                        showRegisteSucess(Global.CurrentUser, ret.ValvanixCoinQty);
                        //保存
                        storeUserInformation(user, true);
                    }));
                }
                else
                {
                    //主线停等异步操作
                    this.Dispatcher.Invoke((Action)(() =>
                    {
                        // The service's ErrorMsg is passed as the detail text beneath the fixed
                        // failure heading.
                        this.DisplayFailureMsg("注册失败\r\n错误信息：", ret.ErrorMsg);
                    }));
                }
            }));
        }

        /// <summary>
        /// 显示注册成功窗口
        /// </summary>
        [Description("显示注册成功窗口")]
        private void showRegisteSucess(ValvanixUser user, int valvanixCoinQty)
        {
            // The dialog offers two exits: A continues by raising SignCompleted, X opens the
            // avatar picker first.
            UserControlRegisteMsg successDisControl = new UserControlRegisteMsg();
            successDisControl.SetContent(user.Name, user.Password, user.Email, valvanixCoinQty);
            var dialog = new ModalDialog(true, false, true);
            dialog.PressA += new EventHandler<EventArgs>((o, e) =>
            {
                if (SignCompleted != null)
                    SignCompleted(null, null);
            });
            dialog.PressX += new EventHandler<EventArgs>((o, e) =>
            {
                // The avatar dialog's callback closes both the picker and the success dialog once
                // an avatar is chosen.
                var avatarDialog = new ModalDialog(false, false, false);
                var avatarControl = new UserControlChangeAvatar(url =>
                {
                    dialog.Close();
                    avatarDialog.Close();
                });
                avatarDialog.Content = avatarControl;
                avatarDialog.ShowFullScreenDialog();

                //触发继续登录委托
                if (SignCompleted != null)
                    SignCompleted(null, null);
            });
            // The on-screen X button sends Key.X to the dialog, so clicks and controller presses
            // reach the same PressX handler.
            successDisControl.btnX.Click += (oo, ee) => { dialog.KeyClick(Key.X); };
            // The on-screen A button forwards Key.A to the dialog, whose PressA raises SignCompleted.
            successDisControl.btnA.Click += (oo, ee) => { dialog.KeyClick(Key.A); };

            // The content is attached after every handler is wired, so the dialog is complete when
            // it is shown.
            dialog.Content = successDisControl;
            dialog.ShowFullScreenDialog();
        }

        /// <summary>
        /// 注册
        /// </summary>
        [Description("注册")]
        private void BtnSubmit_OnClick(object sender, RoutedEventArgs e)
        {
            // The click sound plays before validation, so it is heard whether or not the
            // submission goes through.
            AudioHelper.Play(SysAudio.Click);

            // || short-circuits: when a flag is false, checkRegisteInfo does not run and its
            // per-field messages are not refreshed.
            if (!IsRegisteInfoValid || !checkRegisteInfo())
            {
                // Any failure clears the captcha input, shows a captcha error and draws a new
                // code, so each retry needs the new code typed in.
                this.txtValidateCode.Text = null;
                this.txtValidateCodeMsg.Text = "验证码错误。";
                bindRegValidateCode();
                return;
            }
            // Name, password and email are trimmed, matching the trimmed values the field checks
            // validated.
            var user = new ValvanixUser()
            {
                Name = this.txtRegUserName.Text.Trim(),
                Password = this.txtRegPwd.Password.Trim(),
                Email = this.txtRegEmail.Text.Trim(),
            };
            // Returns at once; the outcome arrives later as a success or failure dialog.
            registeValvanixUser(user);
        }

        /// <summary>
        /// 更新验证码
        /// </summary>
        private void BtnValidateCode_OnClick(object sender, RoutedEventArgs e)
        {
            AudioHelper.Play(SysAudio.Click);
            //生成验证码图片
            bindRegValidateCode();
        }

        #endregion
        #region 登录相关

        /// <summary>
        /// 切换到登录界面
        /// </summary>
        [Description("切换到登录界面")]
        private void BtnSwtichToLoginClick(object sender, RoutedEventArgs e)
        {
            AudioHelper.Play(SysAudio.Click);
            // Going back to login also resets the title and puts focus on the login user name box.
            SwitchWindow(false);
        }

        /// <summary>
        /// 显示登录成功窗口
        /// </summary>
        [Description("显示登录成功窗口")]
        private void showLoginSucess(ValvanixUser user,int valvanixCoinQty, int valvanixCoinIncQty)
        {
            // The same two-way dialog as registration, except the content shows the current coins
            // and the increase returned by the service.
            UserControlLoginMsg successDisControl = new UserControlLoginMsg();
            successDisControl.SetContent(user.Name, valvanixCoinQty, valvanixCoinIncQty);
            var dialog = new ModalDialog(true, false, true);
            // A raises SignCompleted so the host can continue now that login is done.
            dialog.PressA += new EventHandler<EventArgs>((o, e) => 
            {
                if (SignCompleted != null)
                    SignCompleted(null, null);
            });
            dialog.PressX += new EventHandler<EventArgs>((o, e) =>
            {
                // X opens the avatar picker; choosing an avatar closes both dialogs through the
                // callback.
                var avatarDialog = new ModalDialog(false, false, false);
                var avatarControl = new UserControlChangeAvatar(url =>
                {
                    dialog.Close();
                    avatarDialog.Close();
                });
                avatarDialog.Content = avatarControl;
                avatarDialog.ShowFullScreenDialog();

                //触发继续登录委托
                if (SignCompleted != null)
                    SignCompleted(null, null);
            });
            // Both on-screen buttons forward keys to the dialog so they share the PressX and
            // PressA handlers.
            successDisControl.btnX.Click += (oo, ee) => { dialog.KeyClick(Key.X); };
            successDisControl.btnA.Click += (oo, ee) => { dialog.KeyClick(Key.A); };

            dialog.Content = successDisControl;
            dialog.ShowFullScreenDialog();
        }

        /// <summary>
        /// 登录
        /// </summary>
        [Description("登录")]
        private void BtnLogin_OnClick(object sender, RoutedEventArgs e)
        {
            // Only non-empty input is checked locally; credentials are checked by
            // ServiceUserLogin.Login.
            AudioHelper.Play(SysAudio.Click);
            //验证
            var isCheckUser = checkLoginInfo();
            if (!isCheckUser)
                return;

            //登录
            ValvanixUser user = new ValvanixUser() { Name = this.txtLoginUserName.Text.Trim(), Password = this.txtLoginPwd.Password.Trim() };

            // This placeholder is replaced by the Login result before any of its fields are read.
            ValvanixUserRet ret = new ValvanixUserRet();
            Task.Factory.StartNew((Action)(() =>
            {
                this.Dispatcher.Invoke((Action)delegate
                {
                    this.ucLoading.IsActive = true;
                });
                // Login runs on the worker thread between the two dispatcher calls that start and
                // stop the spinner.
                ret = ServiceUserLogin.Login(user);

                this.Dispatcher.Invoke((Action)delegate
                {
                    this.ucLoading.IsActive = false;
                });

                //保存用户登录信息
                user.ValvanixCoin = ret.ValvanixCoinQty;
                // ValvanixCoin was set above before this branch, so the user object holds the
                // returned count even when login fails.
                if (ret.IsSuccessful)
                {
                    this.Dispatcher.Invoke((Action)delegate
                    {
                        //主线停等异步操作
                        Global.CurrentUser = new ValvanixUser()
                        {
                            Name = this.txtLoginUserName.Text.Trim(),
                            Password = this.txtLoginPwd.Password.Trim(),
                            Email = ret.Email,
                            ValvanixCoin = ret.ValvanixCoinQty
                        };

                        // cbKeepLoging is read inside the dispatcher call because it is a UI
                        // control; its selection becomes the saved auto-login flag.
                        storeUserInformation(user, this.cbKeepLoging.IsSelected);
                        //显示
                        showLoginSucess(user, ret.ValvanixCoinQty, ret.ValvanixCoinInc);
                    });
                }
                else
                {
                    //主线停等异步操作
                    this.Dispatcher.Invoke((Action)delegate
                        {
                            // Failure shows the service's ErrorMsg under a fixed heading and
                            // leaves the login form as it is for another try.
                            this.DisplayFailureMsg("登录失败\r\n错误信息：", ret.ErrorMsg);
                        });
                }
            }));
        }

        /// <summary>
        /// 验证输入的用户与密码
        /// </summary>
        private bool checkLoginInfo()
        {
            this.txtLoginUserNameMsg.Text = null;
            this.txtLoginPwdMsg.Text = null;
            // Both fields are checked without stopping early, so an empty user name and an empty
            // password each show a message.
            bool isValid = true;
            if (string.IsNullOrWhiteSpace(this.txtLoginPwd.Password))
            {
                this.txtLoginPwdMsg.Text = "请输入密码。";
                isValid = false;
            }
            if (string.IsNullOrWhiteSpace(this.txtLoginUserName.Text))
            {
                this.txtLoginUserNameMsg.Text = "请输入用户名。";
                isValid = false;
            }
            return isValid;
        }

        /// <summary>
        /// 保存用户登录信息
        /// </summary>
        [Description("保存用户登录信息")]
        private void storeUserInformation(ValvanixUser user,bool isAutoLogin)
        {
            // The auto-login flag is written onto the caller's user object before it is persisted,
            // so the caller sees the change.
            user.IsAutoLogIn = isAutoLogin;
            // A new ValvanixUserDal is created for each save; nothing is cached between calls.
            new ValvanixUserDal().StoreLoginInfo(user);
        }

        /// <summary>
        /// 用户名失去焦点时验证
        /// </summary>
        private void TxtLoginUserName_OnLostFocus(object sender, RoutedEventArgs e)
        {
            // Only emptiness is checked and no flag is kept; checkLoginInfo repeats this check on
            // submit.
            if (string.IsNullOrWhiteSpace(this.txtLoginUserName.Text))
            {
                this.txtLoginUserNameMsg.Text = "请输入用户名。";
                return;
            }
            this.txtLoginUserNameMsg.Text = null;
        }

        /// <summary>
        /// 密码失去焦点时验证
        /// </summary>
        private void TxtLoginPwd_OnLostFocus(object sender, RoutedEventArgs e)
        {
            // Same rule as the user name: a whitespace-only password shows the prompt, anything
            // else clears it.
            if (string.IsNullOrWhiteSpace(this.txtLoginPwd.Password))
            {
                this.txtLoginPwdMsg.Text = "请输入密码。";
                return;
            }
            this.txtLoginPwdMsg.Text = null;
        }

        /// <summary>
        /// 切换到注册界面
        /// </summary>
        [Description("切换到注册界面")]
        private void BtnSwtichToSignClick(object sender, RoutedEventArgs e)
        {
            AudioHelper.Play(SysAudio.Click);
            // True shows the registration grid, sets the registration title and focuses the
            // registration user name box.
            SwitchWindow(true);

        }
        #endregion
    }
}
