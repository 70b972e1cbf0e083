/*
 * Shows a settings screen: a list of operations, each of which opens a dialog or page when chosen
 * by mouse click, by the A or Return key, or by the on-screen A button. All three entry points
 * lead into operationHandler, which maps the chosen item's Name to an index through a static
 * dictionary built on first use, then switches on that index. The control is its own DataContext,
 * so bindings see TaskCount changes raised through OnPropertyChanged. On Loaded it sets the first
 * selection and refreshes the login, avatar and network displays. Dialog callbacks later call
 * UpdateTaskCount, updateUserStatus and UpdateNetworkStatus again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media.Imaging;
using Plugin_Set.Common;
using Plugin_Set.Model;
using Plugin_Set.Service;
using Plugin_User;
using SystemCommon;
using SystemCommon.SysControl;
using SystemCommon.SysModel;
using SystemData.Model;
using SystemDownLoad;

namespace Plugin_Set
{
	/// <summary>
	/// Implements INotifyPropertyChanged so bindings refresh on TaskCount, and IComponentConnector
	/// so the markup loader can pass named elements and event wiring to Connect.
	/// </summary>
	public class UserControlSetting : UserControl, INotifyPropertyChanged, IComponentConnector
	{
		/// <summary>
		/// Number of download entries shown in the view. The setter raises PropertyChanged only
		/// when the value differs, so a repeated recount with the same total causes no binding
		/// refresh.
		/// </summary>
		public int TaskCount
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this._taskCount;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				if (this._taskCount != value)
				{
					this._taskCount = value;
					this.OnPropertyChanged("TaskCount");
				}
			}
		}

		/// <summary>
		/// One-shot flag read by UserControl_Loaded. When true, the next load selects the
		/// basic-setting item and then clears the flag. It raises no change notification.
		/// </summary>
		public bool FromBasic
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this._fromBasic;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this._fromBasic = value;
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public UserControlSetting()
		{
			// Must run before anything else, because every named element field stays null until
			// loading the markup has called Connect.
			InitializeComponent();
			// Points bindings in the markup at this instance, so expressions can refer to
			// TaskCount directly.
			base.DataContext = this;
			this.currentVersion.Text = UpdateHelper.ApplicationVersion;
			this.latestVersion.Text = UpdateHelper.ServerVersion;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ListBox_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				// Clicks from any button inside the list reach this handler through the AddHandler
				// call in Connect, but only those whose original source is an OperationItem are
				// acted on.
				if (e.OriginalSource is OperationItem)
				{
					AudioHelper.Play(SysAudio.cursor, false);
					OperationItem operationItem = e.OriginalSource as OperationItem;
					this.operationHandler(operationItem);
				}
			}
			catch (Exception ex)
			{
				LogHelper.Error(ex, "");
				// Any failure is logged and a fixed alert is shown, so the exception does not
				// escape the event handler.
				DialogHelper.Alert(e5d1OZESgxkHKTAiuF.eqqrt5LE3cVaS2s6Kr.e8Z2cyNK3(7244), null);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ListBox_KeyDown(object sender, KeyEventArgs e)
		{
			try
			{
				// A and Return both activate the selected item. The click sound plays before the
				// selection is checked, so it also plays when the selected item is not an
				// OperationItem.
				if (e.Key == Key.A || e.Key == Key.Return)
				{
					AudioHelper.Play(SysAudio.cursor, false);
					ListBox listBox = sender as ListBox;
					if (listBox.SelectedItem is OperationItem)
					{
						OperationItem operationItem = listBox.SelectedItem as OperationItem;
						this.operationHandler(operationItem);
					}
				}
			}
			catch (Exception ex)
			{
				LogHelper.Error(ex, "");
				DialogHelper.Alert(e5d1OZESgxkHKTAiuF.eqqrt5LE3cVaS2s6Kr.e8Z2cyNK3(7244), null);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void operationHandler(OperationItem item)
		{
			try
			{
				AudioHelper.Play(SysAudio.cursor, false);
				string name;
				// An item with a null Name does nothing.
				if ((name = item.Name) != null)
				{
					Dictionary<string, int> dictionary;
					// The map is built once and kept in a static field shared by all instances. A
					// name that is not in the map falls through and nothing happens.
					if ((dictionary = UserControlSetting.operationNameMap) == null)
					{
						dictionary = (UserControlSetting.operationNameMap = new Dictionary<string, int>(8)
						{
							{
								e5d1OZESgxkHKTAiuF.eqqrt5LE3cVaS2s6Kr.e8Z2cyNK3(10252),
								0
							},
							{
								e5d1OZESgxkHKTAiuF.eqqrt5LE3cVaS2s6Kr.e8Z2cyNK3(10318),
								1
							},
							{
								e5d1OZESgxkHKTAiuF.eqqrt5LE3cVaS2s6Kr.e8Z2cyNK3(10376),
								2
							},
							{
								e5d1OZESgxkHKTAiuF.eqqrt5LE3cVaS2s6Kr.e8Z2cyNK3(10430),
								3
							},
							{
								e5d1OZESgxkHKTAiuF.eqqrt5LE3cVaS2s6Kr.e8Z2cyNK3(10496),
								4
							},
							{
								e5d1OZESgxkHKTAiuF.eqqrt5LE3cVaS2s6Kr.e8Z2cyNK3(10536),
								5
							},
							{
								e5d1OZESgxkHKTAiuF.eqqrt5LE3cVaS2s6Kr.e8Z2cyNK3(10574),
								6
							},
							{
								e5d1OZESgxkHKTAiuF.eqqrt5LE3cVaS2s6Kr.e8Z2cyNK3(10612),
								7
							}
						});
					}
					int operationIndex;
					if (dictionary.TryGetValue(name, out operationIndex))
					{
						// Index 6 breaks out of the switch into the wireless-list code that
						// follows it. Every other listed index returns from its own case.
						switch (operationIndex)
						{
						case 0:
						{
							// Pressing B on the download dialog recounts the tasks, so TaskCount
							// reflects downloads added or removed there.
							UserControlDownload child = new UserControlDownload();
							ModalDialog modalDialog = new ModalDialog(false, false, false);
							modalDialog.PressB += delegate(object o, EventArgs e)
							{
								this.UpdateTaskCount();
							};
							modalDialog.Content = child;
							modalDialog.ShowFullScreenDialog();
							return;
						}
						case 1:
							// The loading indicator is shown first, and the server query runs on a
							// worker thread so the UI stays responsive while it waits.
							this.ucLoading.IsActive = true;
							Task.Factory.StartNew(delegate()
							{
								ModelPlatformUpdate model = ServiceUpdate.CheckPlatformUpdate();
								// Controls may only be touched on the UI thread, so all results
								// are applied through the Dispatcher.
								base.Dispatcher.Invoke(new Action(delegate()
								{
									this.ucLoading.IsActive = false;
									// A result of -1 triggers an alert, but the version texts
									// below are refreshed either way.
									if (UpdateHelper.CheckUpdate(model) == -1)
									{
										DialogHelper.Alert(e5d1OZESgxkHKTAiuF.eqqrt5LE3cVaS2s6Kr.e8Z2cyNK3(6516), null);
									}
									this.latestVersion.Text = UpdateHelper.ServerVersion;
									this.currentVersion.Text = UpdateHelper.ApplicationVersion;
									// Version compares component by component. For example, 1.10.0
									// against 1.2.0 gives 10 > 2 for the minor part, whereas a
									// string comparison would order them the other way. A string
									// that is not a valid version makes the constructor throw.
									if (new Version(UpdateHelper.ApplicationVersion) >= new Version(UpdateHelper.ServerVersion))
									{
										ModalDialog dialog = new ModalDialog(true, false, true);
										UserControlUpdate userControlUpdate = new UserControlUpdate(UpdateHelper.ApplicationVersion, UpdateHelper.ServerVersion);
										userControlUpdate.btnB.Click += delegate(object oo, RoutedEventArgs ee)
										{
											// The control's B button is forwarded as an Escape
											// press, so it closes the dialog the same way a
											// keyboard press would.
											dialog.KeyClick(Key.Escape);
										};
										dialog.Content = userControlUpdate;
										dialog.ShowFullScreenDialog();
									}
								}));
							});
							return;
						case 2:
						{
							UserControlBasicSetting content = new UserControlBasicSetting();
							// Instead of opening a dialog, this clears the main panel and shows
							// the basic-setting page in its place.
							MainHelper.UserControlMain.dpMain.Children.Clear();
							MainHelper.UserControlMain.dpMain.Children.Add(content);
							return;
						}
						case 3:
						{
							ModalDialog md = new ModalDialog(false, true, true);
							// The driver control receives this callback so it can close its own
							// dialog when finished.
							Action closeFrom = delegate()
							{
								md.Close();
							};
							DriverInstall driverInstallControl = new DriverInstall(closeFrom);
							md.Content = driverInstallControl;
							md.ShowFullScreenDialog();
							return;
						}
						case 4:
							// With no signed-in user, the registration control opens; otherwise
							// the user-info dialog opens.
							if (Global.CurrentUser == null)
							{
								ModalDialog loginsignModalDialog = new ModalDialog(false, true, false);
								UserControlUsrRegiste registeControl = new UserControlUsrRegiste();
								// SignCompleted closes the dialog and refreshes the login item,
								// while OperationCompleted only closes the dialog.
								registeControl.SignCompleted += delegate(object oo, EventArgs ee)
								{
									AudioHelper.Play(SysAudio.cursor, false);
									loginsignModalDialog.KeyClick(Key.B);
									this.updateUserStatus();
								};
								registeControl.OperationCompleted += delegate(object oo, EventArgs ee)
								{
									AudioHelper.Play(SysAudio.cursor, false);
									loginsignModalDialog.KeyClick(Key.B);
								};
								loginsignModalDialog.Content = registeControl;
								loginsignModalDialog.ShowFullScreenDialog();
								return;
							}
							UserControlUserInfo userInfoControl = new UserControlUserInfo();
							userInfoControl.SetContent(Global.CurrentUser.Name, Global.CurrentUser.Email, Global.CurrentUser.ValvanixCoin);
							ModalDialog loginOutDialog = new ModalDialog(false, false, true);
							// The info control's buttons are forwarded as key presses, so mouse
							// clicks and controller keys follow the same PressX and PressY
							// handlers.
							userInfoControl.btnY.Click += delegate(object oo, RoutedEventArgs ee)
							{
								loginOutDialog.KeyClick(Key.Y);
							};
							// Global.CurrentUser is cleared before updateUserStatus runs, so the
							// refresh shows the signed-out state before the dialog closes.
							loginOutDialog.PressY += delegate(object oo, EventArgs ee)
							{
								AudioHelper.Play(SysAudio.cursor, false);
								new ValvanixUserDal().LoginOut(Global.CurrentUser);
								Global.CurrentUser = null;
								this.updateUserStatus();
								loginOutDialog.Close();
							};
							userInfoControl.btnA.Click += delegate(object oo, RoutedEventArgs ee)
							{
								loginOutDialog.KeyClick(Key.A);
								AudioHelper.Play(SysAudio.cursor, false);
							};
							// X opens the avatar dialog, whose callback closes it. The user
							// display is then refreshed and the info dialog closed.
							loginOutDialog.PressX += delegate(object oo, EventArgs ee)
							{
								ModalDialog avatarDialog = new ModalDialog(false, false, false);
								UserControlChangeAvatar changeAvatarControl = new UserControlChangeAvatar(delegate(string url)
								{
									avatarDialog.Close();
								});
								avatarDialog.Content = changeAvatarControl;
								avatarDialog.ShowFullScreenDialog();
								this.updateUserStatus();
								loginOutDialog.Close();
							};
							userInfoControl.btnX.Click += delegate(object oo, RoutedEventArgs ee)
							{
								loginOutDialog.KeyClick(Key.X);
							};
							loginOutDialog.Content = userInfoControl;
							loginOutDialog.ShowFullScreenDialog();
							return;
						case 5:
						{
							// Lists the local games in a full-screen dialog; no handlers are
							// attached to it here.
							UserControlCollectPackage collectPackageControl = new UserControlCollectPackage(LocalGameHelper.LocalGames);
							new ModalDialog(true, false, false)
							{
								Content = collectPackageControl
							}.ShowFullScreenDialog();
							return;
						}
						case 6:
							break;
						case 7:
						{
							// An adaptor check comes first. A goes on to controller pairing only
							// when an adaptor was detected, and X runs the check again.
							ModalDialog connectBluetoothDialog = new ModalDialog(true, false, true);
							UserControlBluetoothAdaptorDetect userControlBluetoothAdaptorDetect = new UserControlBluetoothAdaptorDetect();
							connectBluetoothDialog.PressA += delegate(object oo, EventArgs ee)
							{
								if (userControlBluetoothAdaptorDetect.HasBluetoothAdaptor)
								{
									UserControlConnectWiiController wiiController = new UserControlConnectWiiController();
									ModalDialog wiiDialog = new ModalDialog(true, false, true);
									wiiController.btnB.Click += delegate(object ooo, RoutedEventArgs eee)
									{
										wiiDialog.KeyClick(Key.Escape);
									};
									wiiDialog.PressB += delegate(object ooo, EventArgs eee)
									{
										// Polling is switched off on both A and B before the
										// dialog closes, so controller polling stops along with
										// it.
										wiiController.Polling = false;
										wiiDialog.Close();
									};
									wiiDialog.PressA += delegate(object ooo, EventArgs eee)
									{
										wiiController.Polling = false;
										wiiDialog.Close();
									};
									wiiDialog.Content = wiiController;
									wiiDialog.ShowFullScreenDialog();
								}
							};
							connectBluetoothDialog.PressX += delegate(object oo, EventArgs ee)
							{
								userControlBluetoothAdaptorDetect.CheckBluetoothAdaptor();
							};
							userControlBluetoothAdaptorDetect.btnA.Click += delegate(object oo, RoutedEventArgs ee)
							{
								connectBluetoothDialog.KeyClick(Key.Return);
							};
							userControlBluetoothAdaptorDetect.btnB.Click += delegate(object oo, RoutedEventArgs ee)
							{
								connectBluetoothDialog.KeyClick(Key.Escape);
							};
							userControlBluetoothAdaptorDetect.btnX.Click += delegate(object oo, RoutedEventArgs ee)
							{
								connectBluetoothDialog.KeyClick(Key.X);
							};
							connectBluetoothDialog.Content = userControlBluetoothAdaptorDetect;
							connectBluetoothDialog.ShowFullScreenDialog();
							return;
						}
						default:
							return;
						}
						// When there is no wireless interface, nothing opens.
						if (!WifiHelper.CheckWifiInterface())
						{
							return;
						}
						ModalDialog wifiListDialog = new ModalDialog(true, true, false);
						UserControlWifiList userControlWifiList = new UserControlWifiList();
						// Closing with B and finishing an operation both refresh the network text.
						wifiListDialog.PressB += delegate(object oo, EventArgs ee)
						{
							this.UpdateNetworkStatus();
						};
						userControlWifiList.OperaitonCompleted += delegate(object oo, EventArgs ee)
						{
							this.UpdateNetworkStatus();
							wifiListDialog.Close();
						};
						wifiListDialog.Content = userControlWifiList;
						wifiListDialog.ShowFullScreenDialog();
					}
				}
			}
			catch (Exception ex)
			{
				LogHelper.Error(ex, "");
				DialogHelper.Alert(e5d1OZESgxkHKTAiuF.eqqrt5LE3cVaS2s6Kr.e8Z2cyNK3(7244), null);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void UpdateNetworkStatus()
		{
			// Text is written only when connected; otherwise the previous text stays as it was.
			if (WebUtils.blConnectedWeb())
			{
				this.networkStatus.Text = e5d1OZESgxkHKTAiuF.eqqrt5LE3cVaS2s6Kr.e8Z2cyNK3(10666);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void UserControl_Loaded(object sender, RoutedEventArgs e)
		{
			if (this.FromBasic)
			{
				this.basicSettingOperationItem.Focus();
				// The selected index must match the list order: 2 for basic setting here, and 0
				// for software update below.
				this.lbOperationList.SelectedIndex = 2;
				this.FromBasic = false;
			}
			else
			{
				this.softwareUpdateOperationItem.Focus();
				this.lbOperationList.SelectedIndex = 0;
			}
			this.updateUserStatus();
			// Without a wireless interface, the wireless item is disabled so it cannot be chosen,
			// and its status text is replaced.
			if (!WifiHelper.CheckWifiInterface())
			{
				this.wifiOperationItem.IsEnabled = false;
				this.wifiStatus.Text = e5d1OZESgxkHKTAiuF.eqqrt5LE3cVaS2s6Kr.e8Z2cyNK3(10680);
			}
			this.UpdateNetworkStatus();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void UpdateTaskCount()
		{
			// Adds the two download collections. For example, 2 Bts entries and 1 accelerator give
			// a TaskCount of 3.
			this.TaskCount = Downloader.Bts.Count + Downloader.Accelerators.Count;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void OnPropertyChanged(string propertyName)
		{
			// The null check covers the case where nothing has subscribed yet.
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void btnA_Click(object sender, RoutedEventArgs e)
		{
			AudioHelper.Play(SysAudio.cursor, false);
			object focusedElement = Keyboard.FocusedElement;
			// Focus may be on the OperationItem itself or on the ListBoxItem container around it,
			// in which case the container's DataContext holds the item. Any other focused element
			// gets an alert.
			if (focusedElement is OperationItem || focusedElement is ListBoxItem)
			{
				object targetDataContext = null;
				if (focusedElement is ListBoxItem)
				{
					targetDataContext = (focusedElement as ListBoxItem).DataContext;
				}
				else
				{
					targetDataContext = focusedElement;
				}
				if (targetDataContext is OperationItem)
				{
					this.operationHandler(targetDataContext as OperationItem);
				}
				else
				{
					DialogHelper.Alert(e5d1OZESgxkHKTAiuF.eqqrt5LE3cVaS2s6Kr.e8Z2cyNK3(7360), null);
				}
			}
			else
			{
				DialogHelper.Alert(e5d1OZESgxkHKTAiuF.eqqrt5LE3cVaS2s6Kr.e8Z2cyNK3(7360), null);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void updateUserStatus()
		{
			// When signed in, the title and user name are shown. If Global.Context holds the key,
			// the avatar is loaded from the cached file for the stored value. If the key is
			// missing, a resource image is used. If the value is null or empty, or Global.Context
			// is null, the avatar image is left unchanged.
			if (Global.CurrentUser != null)
			{
				this.loginOperationItem.Title = e5d1OZESgxkHKTAiuF.eqqrt5LE3cVaS2s6Kr.e8Z2cyNK3(10708);
				this.loginOperationItem.Content = Global.CurrentUser.Name;
				if (Global.Context != null)
				{
					UserDataContext userDataContext = null;
					if (Global.Context.TryGetValue(e5d1OZESgxkHKTAiuF.eqqrt5LE3cVaS2s6Kr.e8Z2cyNK3(9114), out userDataContext))
					{
						if (userDataContext != null && !string.IsNullOrEmpty(userDataContext.Value))
						{
							this.avatarImage.Source = new BitmapImage(new Uri(CacheableImageHelper.GetCacheFilePath(e5d1OZESgxkHKTAiuF.eqqrt5LE3cVaS2s6Kr.e8Z2cyNK3(9130), userDataContext.Value), UriKind.RelativeOrAbsolute));
							return;
						}
					}
					else
					{
						ImageSourceHelper.SetResource(this.avatarImage, e5d1OZESgxkHKTAiuF.eqqrt5LE3cVaS2s6Kr.e8Z2cyNK3(9176));
					}
				}
				return;
			}
			// When signed out, the title is reset, the name is cleared and the avatar reverts to a
			// resource image.
			this.loginOperationItem.Title = e5d1OZESgxkHKTAiuF.eqqrt5LE3cVaS2s6Kr.e8Z2cyNK3(10718);
			this.loginOperationItem.Content = "";
			ImageSourceHelper.SetResource(this.avatarImage, e5d1OZESgxkHKTAiuF.eqqrt5LE3cVaS2s6Kr.e8Z2cyNK3(10730));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[global::System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		[global::System.Diagnostics.DebuggerNonUserCode]
		public void InitializeComponent()
		{
			if (this._contentLoaded)
			{
				return;
			}
			this._contentLoaded = true;
			Uri resourceLocator = new Uri(e5d1OZESgxkHKTAiuF.eqqrt5LE3cVaS2s6Kr.e8Z2cyNK3(10760), UriKind.Relative);
			Application.LoadComponent(this, resourceLocator);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[global::System.Diagnostics.DebuggerNonUserCode]
		[global::System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		void IComponentConnector.Connect(int connectionId, object target)
		{
			// Each id stands for one named element or event in the markup. Id 1 is this control
			// itself, used to attach the Loaded handler.
			switch (connectionId)
			{
			case 1:
				((UserControlSetting)target).Loaded += this.UserControl_Loaded;
				return;
			case 2:
				this.lbOperationList = (ListBox)target;
				this.lbOperationList.KeyDown += this.ListBox_KeyDown;
				// AddHandler receives Click events bubbling up from buttons inside the list items,
				// which is how ListBox_Click sees OperationItem clicks.
				this.lbOperationList.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(this.ListBox_Click));
				return;
			case 3:
				this.wifiOperationItem = (OperationItem)target;
				return;
			case 4:
				this.networkStatus = (TextBlock)target;
				return;
			case 5:
				this.wifiStatus = (TextBlock)target;
				return;
			case 6:
				this.softwareUpdateOperationItem = (OperationItem)target;
				return;
			case 7:
				this.currentVersion = (TextBlock)target;
				return;
			case 8:
				this.latestVersion = (TextBlock)target;
				return;
			case 9:
				this.wiiBluetoothOperationItem = (OperationItem)target;
				return;
			case 10:
				this.downloadManagementOperationItem = (OperationItem)target;
				return;
			case 11:
				this.basicSettingOperationItem = (OperationItem)target;
				return;
			case 12:
				this.environmentSettingOperationItem = (OperationItem)target;
				return;
			case 13:
				this.loginOperationItem = (OperationItem)target;
				return;
			case 14:
				this.avatarImage = (Image)target;
				return;
			case 15:
				this.deletePackageItem = (OperationItem)target;
				return;
			case 16:
				this.btnA = (Button)target;
				this.btnA.Click += this.btnA_Click;
				return;
			case 17:
				this.ucLoading = (LoadingControl)target;
				return;
			default:
				// An unknown id marks the content as loaded, and nothing is wired.
				this._contentLoaded = true;
				return;
			}
		}

		/// <summary>
		/// Name-to-index map used by operationHandler. It is null until first use and shared across
		/// instances.
		/// </summary>
		private static Dictionary<string, int> operationNameMap;

		private int _taskCount = 0;

		internal ListBox lbOperationList;

		internal OperationItem wifiOperationItem;

		internal TextBlock networkStatus;

		internal TextBlock wifiStatus;

		internal OperationItem softwareUpdateOperationItem;

		internal TextBlock currentVersion;

		internal TextBlock latestVersion;

		internal OperationItem wiiBluetoothOperationItem;

		internal OperationItem downloadManagementOperationItem;

		internal OperationItem basicSettingOperationItem;

		internal OperationItem environmentSettingOperationItem;

		internal OperationItem loginOperationItem;

		internal Image avatarImage;

		internal OperationItem deletePackageItem;

		internal Button btnA;

		internal LoadingControl ucLoading;

		/// <summary>
		/// Guards InitializeComponent so the markup loads only once per instance.
		/// </summary>
		private bool _contentLoaded;

		private bool _fromBasic;
	}
}
