namespace EvveNix {
	
	
	/// <summary>
	///  Helper class that stores the resource id values for this Xamarin.Android project
	/// </summary>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
	public partial class Resource {
		
		public partial class Drawable {
			
			static Drawable() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Drawable() {
			}
		}
		
		public class Id {
			
			// aapt resource value: 0x7f0c01ce
			public const int ButtonClearLogs = 2131493326;
			
			// aapt resource value: 0x7f0c01cf
			public const int ButtonContinue = 2131493327;
			
			// aapt resource value: 0x7f0c01d0
			public const int ButtonDone = 2131493328;
			
			// aapt resource value: 0x7f0c01d1
			public const int ButtonEmailDatabase = 2131493329;
			
			// aapt resource value: 0x7f0c01d2
			public const int ButtonEmailLogs = 2131493330;
			
			// aapt resource value: 0x7f0c01d3
			public const int ButtonSearch = 2131493331;
			
			// aapt resource value: 0x7f0c00f7
			public const int Cell = 2131493111;
			
			// aapt resource value: 0x7f0c01d4
			public const int DataEntry_editTextProTrex = 2131493332;
			
			// aapt resource value: 0x7f0c01d5
			public const int DataEntry_labelRejectReason = 2131493333;
			
			// aapt resource value: 0x7f0c01d6
			public const int DataEntry_textViewSearchBy = 2131493334;
			
			// aapt resource value: 0x7f0c01d7
			public const int Description = 2131493335;
			
			// aapt resource value: 0x7f0c01d8
			public const int FriendListView = 2131493336;
			
			// aapt resource value: 0x7f0c01d9
			public const int Generic_buttonFavorite = 2131493337;
			
			// aapt resource value: 0x7f0c01da
			public const int Generic_buttonSave = 2131493338;
			
			// aapt resource value: 0x7f0c01db
			public const int Generic_buttonSelecttrex = 2131493339;
			
			// aapt resource value: 0x7f0c01dc
			public const int Generic_buttonUserComments = 2131493340;
			
			// aapt resource value: 0x7f0c01dd
			public const int Generic_buttonUserName = 2131493341;
			
			// aapt resource value: 0x7f0c01de
			public const int Generic_imageBackground = 2131493342;
			
			// aapt resource value: 0x7f0c01df
			public const int Generic_imageIcon = 2131493343;
			
			// aapt resource value: 0x7f0c01e0
			public const int Generic_imageRating1 = 2131493344;
			
			// aapt resource value: 0x7f0c01e1
			public const int Generic_imageRating2 = 2131493345;
			
			// aapt resource value: 0x7f0c01e2
			public const int Generic_imageRating3 = 2131493346;
			
			// aapt resource value: 0x7f0c01e3
			public const int Generic_imageRating4 = 2131493347;
			
			// aapt resource value: 0x7f0c01e4
			public const int Generic_imageRating5 = 2131493348;
			
			// aapt resource value: 0x7f0c01e5
			public const int Generic_imageUnderConstruction = 2131493349;
			
			// aapt resource value: 0x7f0c01e6
			public const int Generic_labelCountryStateCity = 2131493350;
			
			// aapt resource value: 0x7f0c01e7
			public const int Generic_labelDescriptionLong = 2131493351;
			
			// aapt resource value: 0x7f0c01e8
			public const int Generic_labelDescriptionShort = 2131493352;
			
			// aapt resource value: 0x7f0c01e9
			public const int GeoTrexItemMapView_background = 2131493353;
			
			// aapt resource value: 0x7f0c01ea
			public const int GeoTrexItemMapView_buttonclose = 2131493354;
			
			// aapt resource value: 0x7f0c01eb
			public const int GeoTrexItemMapView_buttonselect = 2131493355;
			
			// aapt resource value: 0x7f0c01ec
			public const int GeoTrexItemMapView_imagethumbnail = 2131493356;
			
			// aapt resource value: 0x7f0c01ed
			public const int GeoTrexItemMapView_labeldistance = 2131493357;
			
			// aapt resource value: 0x7f0c01ee
			public const int GeoTrexItemMapView_labellongdescription = 2131493358;
			
			// aapt resource value: 0x7f0c01ef
			public const int GeoTrexItemMapView_labelshortdescription = 2131493359;
			
			// aapt resource value: 0x7f0c01f0
			public const int ImageBackground = 2131493360;
			
			// aapt resource value: 0x7f0c01f1
			public const int LabelLogHeader = 2131493361;
			
			// aapt resource value: 0x7f0c01f2
			public const int LabelTitle = 2131493362;
			
			// aapt resource value: 0x7f0c01f3
			public const int LogsBody = 2131493363;
			
			// aapt resource value: 0x7f0c01f4
			public const int MediaPlayer = 2131493364;
			
			// aapt resource value: 0x7f0c01f5
			public const int TrexCellGeneral_editTextUD2Text = 2131493365;
			
			// aapt resource value: 0x7f0c01f6
			public const int TrexCellGeneral_labelUserName = 2131493366;
			
			// aapt resource value: 0x7f0c01f7
			public const int TrexCellGeneral_lblUD1Text = 2131493367;
			
			// aapt resource value: 0x7f0c01f8
			public const int TrexCellGeneral_lblUD2Text = 2131493368;
			
			// aapt resource value: 0x7f0c01f9
			public const int TrexCellGeneral_lblUD3Text = 2131493369;
			
			// aapt resource value: 0x7f0c01fa
			public const int TrexCellGeneral_lblUD4Text = 2131493370;
			
			// aapt resource value: 0x7f0c01fb
			public const int TrexMap_Footer_labelSelectedTrexDistance = 2131493371;
			
			// aapt resource value: 0x7f0c01fc
			public const int UserComments_labelComments = 2131493372;
			
			// aapt resource value: 0x7f0c01fd
			public const int UserComments_labelCreatedDate = 2131493373;
			
			// aapt resource value: 0x7f0c01fe
			public const int UserSettings_buttonCheckBox = 2131493374;
			
			// aapt resource value: 0x7f0c01ff
			public const int UserSettings_labelTrexDescription = 2131493375;
			
			// aapt resource value: 0x7f0c0200
			public const int VersionInfo = 2131493376;
			
			// aapt resource value: 0x7f0c0151
			public const int action0 = 2131493201;
			
			// aapt resource value: 0x7f0c0057
			public const int action_bar = 2131492951;
			
			// aapt resource value: 0x7f0c001a
			public const int action_bar_activity_content = 2131492890;
			
			// aapt resource value: 0x7f0c0056
			public const int action_bar_container = 2131492950;
			
			// aapt resource value: 0x7f0c0052
			public const int action_bar_root = 2131492946;
			
			// aapt resource value: 0x7f0c001b
			public const int action_bar_spinner = 2131492891;
			
			// aapt resource value: 0x7f0c003b
			public const int action_bar_subtitle = 2131492923;
			
			// aapt resource value: 0x7f0c003a
			public const int action_bar_title = 2131492922;
			
			// aapt resource value: 0x7f0c0058
			public const int action_context_bar = 2131492952;
			
			// aapt resource value: 0x7f0c0155
			public const int action_divider = 2131493205;
			
			// aapt resource value: 0x7f0c001c
			public const int action_menu_divider = 2131492892;
			
			// aapt resource value: 0x7f0c001d
			public const int action_menu_presenter = 2131492893;
			
			// aapt resource value: 0x7f0c0054
			public const int action_mode_bar = 2131492948;
			
			// aapt resource value: 0x7f0c0053
			public const int action_mode_bar_stub = 2131492947;
			
			// aapt resource value: 0x7f0c003c
			public const int action_mode_close_button = 2131492924;
			
			// aapt resource value: 0x7f0c0068
			public const int activityIndicator = 2131492968;
			
			// aapt resource value: 0x7f0c003d
			public const int activity_chooser_view_content = 2131492925;
			
			// aapt resource value: 0x7f0c0039
			public const int adjust_height = 2131492921;
			
			// aapt resource value: 0x7f0c0038
			public const int adjust_width = 2131492920;
			
			// aapt resource value: 0x7f0c0047
			public const int alertTitle = 2131492935;
			
			// aapt resource value: 0x7f0c000f
			public const int always = 2131492879;
			
			// aapt resource value: 0x7f0c011a
			public const int art = 2131493146;
			
			// aapt resource value: 0x7f0c000a
			public const int beginning = 2131492874;
			
			// aapt resource value: 0x7f0c002e
			public const int book_now = 2131492910;
			
			// aapt resource value: 0x7f0c0094
			public const int btnCancel = 2131493012;
			
			// aapt resource value: 0x7f0c01a5
			public const int btnFacebook = 2131493285;
			
			// aapt resource value: 0x7f0c0201
			public const int btnLogin = 2131493377;
			
			// aapt resource value: 0x7f0c01a4
			public const int btnNewAccount = 2131493284;
			
			// aapt resource value: 0x7f0c0093
			public const int btnOK = 2131493011;
			
			// aapt resource value: 0x7f0c0142
			public const int btnPublish = 2131493186;
			
			// aapt resource value: 0x7f0c01a6
			public const int btnTwitter = 2131493286;
			
			// aapt resource value: 0x7f0c017c
			public const int buttonAToZ = 2131493244;
			
			// aapt resource value: 0x7f0c00ca
			public const int buttonAdd = 2131493066;
			
			// aapt resource value: 0x7f0c01cc
			public const int buttonAddANewGeoSpot = 2131493324;
			
			// aapt resource value: 0x7f0c00d0
			public const int buttonAdditionalInfo = 2131493072;
			
			// aapt resource value: 0x7f0c01be
			public const int buttonAdvancedMode = 2131493310;
			
			// aapt resource value: 0x7f0c010e
			public const int buttonAllGeoTrex = 2131493134;
			
			// aapt resource value: 0x7f0c0147
			public const int buttonAttachMedia = 2131493191;
			
			// aapt resource value: 0x7f0c01ba
			public const int buttonAutoLogin = 2131493306;
			
			// aapt resource value: 0x7f0c01bc
			public const int buttonAutoNotify = 2131493308;
			
			// aapt resource value: 0x7f0c009c
			public const int buttonAutoScroll = 2131493020;
			
			// aapt resource value: 0x7f0c0133
			public const int buttonBack = 2131493171;
			
			// aapt resource value: 0x7f0c017a
			public const int buttonBackground = 2131493242;
			
			// aapt resource value: 0x7f0c0197
			public const int buttonBirthday = 2131493271;
			
			// aapt resource value: 0x7f0c0072
			public const int buttonCancel = 2131492978;
			
			// aapt resource value: 0x7f0c01aa
			public const int buttonCheckBox = 2131493290;
			
			// aapt resource value: 0x7f0c01c4
			public const int buttonCheckNetworkStatus = 2131493316;
			
			// aapt resource value: 0x7f0c0171
			public const int buttonChoosePic = 2131493233;
			
			// aapt resource value: 0x7f0c0084
			public const int buttonClearLogs = 2131492996;
			
			// aapt resource value: 0x7f0c009b
			public const int buttonClose = 2131493019;
			
			// aapt resource value: 0x7f0c017d
			public const int buttonClosest = 2131493245;
			
			// aapt resource value: 0x7f0c0086
			public const int buttonContinue = 2131492998;
			
			// aapt resource value: 0x7f0c01ac
			public const int buttonDebug = 2131493292;
			
			// aapt resource value: 0x7f0c0137
			public const int buttonDefaultImage = 2131493175;
			
			// aapt resource value: 0x7f0c01b3
			public const int buttonDefaultLanguage = 2131493299;
			
			// aapt resource value: 0x7f0c007e
			public const int buttonDelete = 2131492990;
			
			// aapt resource value: 0x7f0c01b9
			public const int buttonDistanceIn = 2131493305;
			
			// aapt resource value: 0x7f0c006c
			public const int buttonDone = 2131492972;
			
			// aapt resource value: 0x7f0c0083
			public const int buttonEmailDatabase = 2131492995;
			
			// aapt resource value: 0x7f0c0085
			public const int buttonEmailLogs = 2131492997;
			
			// aapt resource value: 0x7f0c0149
			public const int buttonEndsOn = 2131493193;
			
			// aapt resource value: 0x7f0c0202
			public const int buttonEvveNix = 2131493378;
			
			// aapt resource value: 0x7f0c00a1
			public const int buttonExit = 2131493025;
			
			// aapt resource value: 0x7f0c00f5
			public const int buttonExitGeoTrex = 2131493109;
			
			// aapt resource value: 0x7f0c00d1
			public const int buttonFacebook = 2131493073;
			
			// aapt resource value: 0x7f0c01bf
			public const int buttonFacebookConnect = 2131493311;
			
			// aapt resource value: 0x7f0c0178
			public const int buttonFavorite = 2131493240;
			
			// aapt resource value: 0x7f0c017e
			public const int buttonFeatured = 2131493246;
			
			// aapt resource value: 0x7f0c00c9
			public const int buttonFinish = 2131493065;
			
			// aapt resource value: 0x7f0c01cb
			public const int buttonFinished = 2131493323;
			
			// aapt resource value: 0x7f0c01ad
			public const int buttonGeoCircle = 2131493293;
			
			// aapt resource value: 0x7f0c0136
			public const int buttonGeoCrumbs = 2131493174;
			
			// aapt resource value: 0x7f0c0103
			public const int buttonIgnore = 2131493123;
			
			// aapt resource value: 0x7f0c01c2
			public const int buttonIgnoreLanguage = 2131493314;
			
			// aapt resource value: 0x7f0c00bd
			public const int buttonLevel1 = 2131493053;
			
			// aapt resource value: 0x7f0c00c6
			public const int buttonLevel10 = 2131493062;
			
			// aapt resource value: 0x7f0c00be
			public const int buttonLevel2 = 2131493054;
			
			// aapt resource value: 0x7f0c00bf
			public const int buttonLevel3 = 2131493055;
			
			// aapt resource value: 0x7f0c00c0
			public const int buttonLevel4 = 2131493056;
			
			// aapt resource value: 0x7f0c00c1
			public const int buttonLevel5 = 2131493057;
			
			// aapt resource value: 0x7f0c00c2
			public const int buttonLevel6 = 2131493058;
			
			// aapt resource value: 0x7f0c00c3
			public const int buttonLevel7 = 2131493059;
			
			// aapt resource value: 0x7f0c00c4
			public const int buttonLevel8 = 2131493060;
			
			// aapt resource value: 0x7f0c00c5
			public const int buttonLevel9 = 2131493061;
			
			// aapt resource value: 0x7f0c01bb
			public const int buttonLocationServices = 2131493307;
			
			// aapt resource value: 0x7f0c01a1
			public const int buttonLogin = 2131493281;
			
			// aapt resource value: 0x7f0c017f
			public const int buttonMap = 2131493247;
			
			// aapt resource value: 0x7f0c0146
			public const int buttonMapColor = 2131493190;
			
			// aapt resource value: 0x7f0c00f4
			public const int buttonMapView = 2131493108;
			
			// aapt resource value: 0x7f0c00cb
			public const int buttonMapViews = 2131493067;
			
			// aapt resource value: 0x7f0c00a2
			public const int buttonMore = 2131493026;
			
			// aapt resource value: 0x7f0c00cf
			public const int buttonMovie = 2131493071;
			
			// aapt resource value: 0x7f0c010f
			public const int buttonMyGeoTrex = 2131493135;
			
			// aapt resource value: 0x7f0c0134
			public const int buttonNext = 2131493172;
			
			// aapt resource value: 0x7f0c0071
			public const int buttonNo = 2131492977;
			
			// aapt resource value: 0x7f0c015f
			public const int buttonNoThanks = 2131493215;
			
			// aapt resource value: 0x7f0c004d
			public const int buttonPanel = 2131492941;
			
			// aapt resource value: 0x7f0c007d
			public const int buttonPause = 2131492989;
			
			// aapt resource value: 0x7f0c0203
			public const int buttonPivot_Default_Done = 2131493379;
			
			// aapt resource value: 0x7f0c007c
			public const int buttonPlay = 2131492988;
			
			// aapt resource value: 0x7f0c01c7
			public const int buttonPublish = 2131493319;
			
			// aapt resource value: 0x7f0c0161
			public const int buttonRate = 2131493217;
			
			// aapt resource value: 0x7f0c00d3
			public const int buttonRating = 2131493075;
			
			// aapt resource value: 0x7f0c0164
			public const int buttonRating1 = 2131493220;
			
			// aapt resource value: 0x7f0c0165
			public const int buttonRating2 = 2131493221;
			
			// aapt resource value: 0x7f0c0166
			public const int buttonRating3 = 2131493222;
			
			// aapt resource value: 0x7f0c0167
			public const int buttonRating4 = 2131493223;
			
			// aapt resource value: 0x7f0c0168
			public const int buttonRating5 = 2131493224;
			
			// aapt resource value: 0x7f0c007b
			public const int buttonRecord = 2131492987;
			
			// aapt resource value: 0x7f0c0162
			public const int buttonReportAbuse = 2131493218;
			
			// aapt resource value: 0x7f0c007a
			public const int buttonSave = 2131492986;
			
			// aapt resource value: 0x7f0c012d
			public const int buttonSaveBoth = 2131493165;
			
			// aapt resource value: 0x7f0c012c
			public const int buttonSaveLocal = 2131493164;
			
			// aapt resource value: 0x7f0c01c6
			public const int buttonSaveMediaToLibrary = 2131493318;
			
			// aapt resource value: 0x7f0c012e
			public const int buttonSaveRemote = 2131493166;
			
			// aapt resource value: 0x7f0c010d
			public const int buttonSaved = 2131493133;
			
			// aapt resource value: 0x7f0c0089
			public const int buttonSearch = 2131493001;
			
			// aapt resource value: 0x7f0c009a
			public const int buttonSelect = 2131493018;
			
			// aapt resource value: 0x7f0c0135
			public const int buttonSelectACategory = 2131493173;
			
			// aapt resource value: 0x7f0c0204
			public const int buttonSelectAGeoSpotCategory = 2131493380;
			
			// aapt resource value: 0x7f0c01c9
			public const int buttonSelectAMovie = 2131493321;
			
			// aapt resource value: 0x7f0c01ca
			public const int buttonSelectAPhoto = 2131493322;
			
			// aapt resource value: 0x7f0c0205
			public const int buttonSelectAPicture = 2131493381;
			
			// aapt resource value: 0x7f0c01c8
			public const int buttonSelectARecording = 2131493320;
			
			// aapt resource value: 0x7f0c0206
			public const int buttonSelectATrex = 2131493382;
			
			// aapt resource value: 0x7f0c0090
			public const int buttonSelectFriend = 2131493008;
			
			// aapt resource value: 0x7f0c0100
			public const int buttonSelectTrex = 2131493120;
			
			// aapt resource value: 0x7f0c013c
			public const int buttonSetGeoHotSpot = 2131493180;
			
			// aapt resource value: 0x7f0c0148
			public const int buttonSetHotSpot = 2131493192;
			
			// aapt resource value: 0x7f0c0207
			public const int buttonSetHotspot = 2131493383;
			
			// aapt resource value: 0x7f0c0110
			public const int buttonSettings = 2131493136;
			
			// aapt resource value: 0x7f0c0198
			public const int buttonSex = 2131493272;
			
			// aapt resource value: 0x7f0c019c
			public const int buttonShowAge = 2131493276;
			
			// aapt resource value: 0x7f0c019e
			public const int buttonShowCity = 2131493278;
			
			// aapt resource value: 0x7f0c019a
			public const int buttonShowFullName = 2131493274;
			
			// aapt resource value: 0x7f0c01a0
			public const int buttonShowSex = 2131493280;
			
			// aapt resource value: 0x7f0c01b1
			public const int buttonShowTrexWithin = 2131493297;
			
			// aapt resource value: 0x7f0c009e
			public const int buttonSound = 2131493022;
			
			// aapt resource value: 0x7f0c014a
			public const int buttonStartsOn = 2131493194;
			
			// aapt resource value: 0x7f0c0208
			public const int buttonStop = 2131493384;
			
			// aapt resource value: 0x7f0c0172
			public const int buttonTakePic = 2131493234;
			
			// aapt resource value: 0x7f0c01ab
			public const int buttonTutorial = 2131493291;
			
			// aapt resource value: 0x7f0c00d2
			public const int buttonTwitter = 2131493074;
			
			// aapt resource value: 0x7f0c01c0
			public const int buttonTwitterConnect = 2131493312;
			
			// aapt resource value: 0x7f0c0101
			public const int buttonUserComments = 2131493121;
			
			// aapt resource value: 0x7f0c0179
			public const int buttonUserName = 2131493241;
			
			// aapt resource value: 0x7f0c009f
			public const int buttonVideo = 2131493023;
			
			// aapt resource value: 0x7f0c0070
			public const int buttonYes = 2131492976;
			
			// aapt resource value: 0x7f0c0120
			public const int buttons = 2131493152;
			
			// aapt resource value: 0x7f0c0029
			public const int buyButton = 2131492905;
			
			// aapt resource value: 0x7f0c002d
			public const int buy_now = 2131492909;
			
			// aapt resource value: 0x7f0c002c
			public const int buy_with_google = 2131492908;
			
			// aapt resource value: 0x7f0c0152
			public const int cancel_action = 2131493202;
			
			// aapt resource value: 0x7f0c0037
			public const int cast_notification_id = 2131492919;
			
			// aapt resource value: 0x7f0c01a3
			public const int checkBoxAutoLogin = 2131493283;
			
			// aapt resource value: 0x7f0c004f
			public const int checkbox = 2131492943;
			
			// aapt resource value: 0x7f0c0158
			public const int chronometer = 2131493208;
			
			// aapt resource value: 0x7f0c0030
			public const int classic = 2131492912;
			
			// aapt resource value: 0x7f0c0011
			public const int collapseActionView = 2131492881;
			
			// aapt resource value: 0x7f0c0048
			public const int contentPanel = 2131492936;
			
			// aapt resource value: 0x7f0c004c
			public const int custom = 2131492940;
			
			// aapt resource value: 0x7f0c004b
			public const int customPanel = 2131492939;
			
			// aapt resource value: 0x7f0c015e
			public const int datePicker = 2131493214;
			
			// aapt resource value: 0x7f0c0055
			public const int decor_content_parent = 2131492949;
			
			// aapt resource value: 0x7f0c0040
			public const int default_activity_button = 2131492928;
			
			// aapt resource value: 0x7f0c0119
			public const int default_control_frame = 2131493145;
			
			// aapt resource value: 0x7f0c0012
			public const int dialog = 2131492882;
			
			// aapt resource value: 0x7f0c0009
			public const int disableHome = 2131492873;
			
			// aapt resource value: 0x7f0c0121
			public const int disconnect = 2131493153;
			
			// aapt resource value: 0x7f0c002f
			public const int donate_with_google = 2131492911;
			
			// aapt resource value: 0x7f0c0013
			public const int dropdown = 2131492883;
			
			// aapt resource value: 0x7f0c0059
			public const int edit_query = 2131492953;
			
			// aapt resource value: 0x7f0c000c
			public const int end = 2131492876;
			
			// aapt resource value: 0x7f0c015d
			public const int end_padder = 2131493213;
			
			// aapt resource value: 0x7f0c003e
			public const int expand_activities_button = 2131492926;
			
			// aapt resource value: 0x7f0c004e
			public const int expanded_menu = 2131492942;
			
			// aapt resource value: 0x7f0c0066
			public const int frameLayout1 = 2131492966;
			
			// aapt resource value: 0x7f0c0031
			public const int grayscale = 2131492913;
			
			// aapt resource value: 0x7f0c0023
			public const int holo_dark = 2131492899;
			
			// aapt resource value: 0x7f0c0024
			public const int holo_light = 2131492900;
			
			// aapt resource value: 0x7f0c001e
			public const int home = 2131492894;
			
			// aapt resource value: 0x7f0c0006
			public const int homeAsUp = 2131492870;
			
			// aapt resource value: 0x7f0c0036
			public const int hybrid = 2131492918;
			
			// aapt resource value: 0x7f0c0042
			public const int icon = 2131492930;
			
			// aapt resource value: 0x7f0c0123
			public const int iconImage = 2131493155;
			
			// aapt resource value: 0x7f0c000e
			public const int ifRoom = 2131492878;
			
			// aapt resource value: 0x7f0c003f
			public const int image = 2131492927;
			
			// aapt resource value: 0x7f0c0067
			public const int imageBackground = 2131492967;
			
			// aapt resource value: 0x7f0c00c8
			public const int imageBackgroundItem = 2131493064;
			
			// aapt resource value: 0x7f0c0111
			public const int imageBackgroundListing = 2131493137;
			
			// aapt resource value: 0x7f0c017b
			public const int imageBackgroundMenu = 2131493243;
			
			// aapt resource value: 0x7f0c0075
			public const int imageBottomBackground = 2131492981;
			
			// aapt resource value: 0x7f0c0209
			public const int imageEvveNix = 2131493385;
			
			// aapt resource value: 0x7f0c01ae
			public const int imageGeoTrexpedition = 2131493294;
			
			// aapt resource value: 0x7f0c00ff
			public const int imageIcon = 2131493119;
			
			// aapt resource value: 0x7f0c00cc
			public const int imageMain = 2131493068;
			
			// aapt resource value: 0x7f0c0076
			public const int imageMic = 2131492982;
			
			// aapt resource value: 0x7f0c0107
			public const int imageMyGeoTrex = 2131493127;
			
			// aapt resource value: 0x7f0c00fa
			public const int imageRating1 = 2131493114;
			
			// aapt resource value: 0x7f0c00fb
			public const int imageRating2 = 2131493115;
			
			// aapt resource value: 0x7f0c00fc
			public const int imageRating3 = 2131493116;
			
			// aapt resource value: 0x7f0c00fd
			public const int imageRating4 = 2131493117;
			
			// aapt resource value: 0x7f0c00fe
			public const int imageRating5 = 2131493118;
			
			// aapt resource value: 0x7f0c0105
			public const int imageSaved = 2131493125;
			
			// aapt resource value: 0x7f0c0106
			public const int imageSelectATrex = 2131493126;
			
			// aapt resource value: 0x7f0c0108
			public const int imageSettings = 2131493128;
			
			// aapt resource value: 0x7f0c00f6
			public const int imageSplash = 2131493110;
			
			// aapt resource value: 0x7f0c0096
			public const int imageThumbNail = 2131493014;
			
			// aapt resource value: 0x7f0c0074
			public const int imageTopBackground = 2131492980;
			
			// aapt resource value: 0x7f0c0170
			public const int imageTrex = 2131493232;
			
			// aapt resource value: 0x7f0c0177
			public const int imageUnderConstruction = 2131493239;
			
			// aapt resource value: 0x7f0c0194
			public const int imageUserOK = 2131493268;
			
			// aapt resource value: 0x7f0c0095
			public const int imageView1 = 2131493013;
			
			// aapt resource value: 0x7f0c020a
			public const int imageViewPopUpDialogBackground = 2131493386;
			
			// aapt resource value: 0x7f0c015c
			public const int info = 2131493212;
			
			// aapt resource value: 0x7f0c01bd
			public const int labelAdvancedMode = 2131493309;
			
			// aapt resource value: 0x7f0c01b6
			public const int labelAutoLogin = 2131493302;
			
			// aapt resource value: 0x7f0c01b5
			public const int labelAutoNotify = 2131493301;
			
			// aapt resource value: 0x7f0c0191
			public const int labelBirthday = 2131493265;
			
			// aapt resource value: 0x7f0c006f
			public const int labelBody = 2131492975;
			
			// aapt resource value: 0x7f0c01c3
			public const int labelCheckNetworkStatus = 2131493315;
			
			// aapt resource value: 0x7f0c00d4
			public const int labelCity = 2131493076;
			
			// aapt resource value: 0x7f0c0160
			public const int labelComments = 2131493216;
			
			// aapt resource value: 0x7f0c00dc
			public const int labelCopyright = 2131493084;
			
			// aapt resource value: 0x7f0c00da
			public const int labelCountry = 2131493082;
			
			// aapt resource value: 0x7f0c00f9
			public const int labelCountryStateCity = 2131493113;
			
			// aapt resource value: 0x7f0c01a7
			public const int labelCreatedDate = 2131493287;
			
			// aapt resource value: 0x7f0c0077
			public const int labelCurrentTime = 2131492983;
			
			// aapt resource value: 0x7f0c01b2
			public const int labelDefaultLanguage = 2131493298;
			
			// aapt resource value: 0x7f0c0081
			public const int labelDescription = 2131492993;
			
			// aapt resource value: 0x7f0c013f
			public const int labelDescriptionLong = 2131493183;
			
			// aapt resource value: 0x7f0c00f8
			public const int labelDescriptionShort = 2131493112;
			
			// aapt resource value: 0x7f0c0098
			public const int labelDistance = 2131493016;
			
			// aapt resource value: 0x7f0c0131
			public const int labelEmail = 2131493169;
			
			// aapt resource value: 0x7f0c018d
			public const int labelEmailConfirm = 2131493261;
			
			// aapt resource value: 0x7f0c013b
			public const int labelEndsDate = 2131493179;
			
			// aapt resource value: 0x7f0c0128
			public const int labelEndsOn = 2131493160;
			
			// aapt resource value: 0x7f0c013d
			public const int labelEnterDescription = 2131493181;
			
			// aapt resource value: 0x7f0c01a2
			public const int labelErrors = 2131493282;
			
			// aapt resource value: 0x7f0c018f
			public const int labelFirstName = 2131493263;
			
			// aapt resource value: 0x7f0c020b
			public const int labelGeoSpotDescriptionLongPreview = 2131493387;
			
			// aapt resource value: 0x7f0c020c
			public const int labelGeoSpotDescriptionShortPreview = 2131493388;
			
			// aapt resource value: 0x7f0c020d
			public const int labelGeoSpotPublish = 2131493389;
			
			// aapt resource value: 0x7f0c01af
			public const int labelGeoTrexAvailable = 2131493295;
			
			// aapt resource value: 0x7f0c006d
			public const int labelHeader = 2131492973;
			
			// aapt resource value: 0x7f0c01c1
			public const int labelIgnoreLanguage = 2131493313;
			
			// aapt resource value: 0x7f0c0195
			public const int labelInfoEmail = 2131493269;
			
			// aapt resource value: 0x7f0c0185
			public const int labelInfoUser = 2131493253;
			
			// aapt resource value: 0x7f0c00b8
			public const int labelKeyPadID = 2131493048;
			
			// aapt resource value: 0x7f0c0193
			public const int labelLastName = 2131493267;
			
			// aapt resource value: 0x7f0c0143
			public const int labelLevel = 2131493187;
			
			// aapt resource value: 0x7f0c01b4
			public const int labelLocationServices = 2131493300;
			
			// aapt resource value: 0x7f0c0097
			public const int labelLongDescription = 2131493015;
			
			// aapt resource value: 0x7f0c020e
			public const int labelLongDescriptionPreview = 2131493390;
			
			// aapt resource value: 0x7f0c0145
			public const int labelMapColor = 2131493189;
			
			// aapt resource value: 0x7f0c012a
			public const int labelMediaCnt = 2131493162;
			
			// aapt resource value: 0x7f0c010b
			public const int labelMyGeoTrex = 2131493131;
			
			// aapt resource value: 0x7f0c0196
			public const int labelOptionalInfo = 2131493270;
			
			// aapt resource value: 0x7f0c0189
			public const int labelPassword = 2131493257;
			
			// aapt resource value: 0x7f0c018b
			public const int labelPasswordConfirm = 2131493259;
			
			// aapt resource value: 0x7f0c00e0
			public const int labelPhoneNumber = 2131493088;
			
			// aapt resource value: 0x7f0c00d8
			public const int labelPostal = 2131493080;
			
			// aapt resource value: 0x7f0c012f
			public const int labelPostalCode = 2131493167;
			
			// aapt resource value: 0x7f0c0141
			public const int labelPublish = 2131493185;
			
			// aapt resource value: 0x7f0c01c5
			public const int labelSaveMediaToLibrary = 2131493317;
			
			// aapt resource value: 0x7f0c0109
			public const int labelSaved = 2131493129;
			
			// aapt resource value: 0x7f0c00ba
			public const int labelSearch = 2131493050;
			
			// aapt resource value: 0x7f0c010a
			public const int labelSelectATrex = 2131493130;
			
			// aapt resource value: 0x7f0c010c
			public const int labelSettings = 2131493132;
			
			// aapt resource value: 0x7f0c0190
			public const int labelSex = 2131493264;
			
			// aapt resource value: 0x7f0c0099
			public const int labelShortDescription = 2131493017;
			
			// aapt resource value: 0x7f0c020f
			public const int labelShortDescriptionPreview = 2131493391;
			
			// aapt resource value: 0x7f0c019b
			public const int labelShowAge = 2131493275;
			
			// aapt resource value: 0x7f0c019d
			public const int labelShowCity = 2131493277;
			
			// aapt resource value: 0x7f0c01b8
			public const int labelShowDistanceIn = 2131493304;
			
			// aapt resource value: 0x7f0c0199
			public const int labelShowFullName = 2131493273;
			
			// aapt resource value: 0x7f0c019f
			public const int labelShowSex = 2131493279;
			
			// aapt resource value: 0x7f0c01b7
			public const int labelShowTrexWithin = 2131493303;
			
			// aapt resource value: 0x7f0c014b
			public const int labelSort = 2131493195;
			
			// aapt resource value: 0x7f0c00de
			public const int labelSponsor = 2131493086;
			
			// aapt resource value: 0x7f0c013a
			public const int labelStartsDate = 2131493178;
			
			// aapt resource value: 0x7f0c0126
			public const int labelStartsOn = 2131493158;
			
			// aapt resource value: 0x7f0c00d6
			public const int labelState = 2131493078;
			
			// aapt resource value: 0x7f0c008f
			public const int labelStatus = 2131493007;
			
			// aapt resource value: 0x7f0c006a
			public const int labelText = 2131492970;
			
			// aapt resource value: 0x7f0c0088
			public const int labelTitle = 2131493000;
			
			// aapt resource value: 0x7f0c0078
			public const int labelTotalTime = 2131492984;
			
			// aapt resource value: 0x7f0c008b
			public const int labelTrexCnt = 2131493003;
			
			// aapt resource value: 0x7f0c01a9
			public const int labelTrexDescription = 2131493289;
			
			// aapt resource value: 0x7f0c01a8
			public const int labelUserComments = 2131493288;
			
			// aapt resource value: 0x7f0c00e4
			public const int labelUserDef1 = 2131493092;
			
			// aapt resource value: 0x7f0c00e6
			public const int labelUserDef2 = 2131493094;
			
			// aapt resource value: 0x7f0c00e8
			public const int labelUserDef3 = 2131493096;
			
			// aapt resource value: 0x7f0c00ea
			public const int labelUserDef4 = 2131493098;
			
			// aapt resource value: 0x7f0c00ec
			public const int labelUserDef5 = 2131493100;
			
			// aapt resource value: 0x7f0c00ee
			public const int labelUserDef6 = 2131493102;
			
			// aapt resource value: 0x7f0c00f0
			public const int labelUserDef7 = 2131493104;
			
			// aapt resource value: 0x7f0c00f2
			public const int labelUserDef8 = 2131493106;
			
			// aapt resource value: 0x7f0c008d
			public const int labelUserName = 2131493005;
			
			// aapt resource value: 0x7f0c0187
			public const int labelUsername = 2131493255;
			
			// aapt resource value: 0x7f0c0082
			public const int labelVersion = 2131492994;
			
			// aapt resource value: 0x7f0c00e2
			public const int labelWebsite = 2131493090;
			
			// aapt resource value: 0x7f0c0210
			public const int label_AdvancedMode = 2131493392;
			
			// aapt resource value: 0x7f0c0211
			public const int label_AutoLogin = 2131493393;
			
			// aapt resource value: 0x7f0c0212
			public const int label_AutoNotify = 2131493394;
			
			// aapt resource value: 0x7f0c0213
			public const int label_CheckNetworkStatus = 2131493395;
			
			// aapt resource value: 0x7f0c0214
			public const int label_DefaultLanguage = 2131493396;
			
			// aapt resource value: 0x7f0c0215
			public const int label_GeoTrexAvailable = 2131493397;
			
			// aapt resource value: 0x7f0c0216
			public const int label_IgnoreLanguage = 2131493398;
			
			// aapt resource value: 0x7f0c0217
			public const int label_LocationServices = 2131493399;
			
			// aapt resource value: 0x7f0c0218
			public const int label_SaveMediaToLibrary = 2131493400;
			
			// aapt resource value: 0x7f0c0219
			public const int label_ShowDistanceIn = 2131493401;
			
			// aapt resource value: 0x7f0c021a
			public const int label_ShowTrexWithin = 2131493402;
			
			// aapt resource value: 0x7f0c0169
			public const int lblCity = 2131493225;
			
			// aapt resource value: 0x7f0c016b
			public const int lblCountry = 2131493227;
			
			// aapt resource value: 0x7f0c016d
			public const int lblCreatedBy = 2131493229;
			
			// aapt resource value: 0x7f0c0091
			public const int lblDescription = 2131493009;
			
			// aapt resource value: 0x7f0c021b
			public const int lblEvveNix = 2131493403;
			
			// aapt resource value: 0x7f0c009d
			public const int lblHeader = 2131493021;
			
			// aapt resource value: 0x7f0c0181
			public const int lblPeopleOnTrexDesc = 2131493249;
			
			// aapt resource value: 0x7f0c0183
			public const int lblPeopleOnTrexQty = 2131493251;
			
			// aapt resource value: 0x7f0c016c
			public const int lblPostalCode = 2131493228;
			
			// aapt resource value: 0x7f0c0182
			public const int lblQty = 2131493250;
			
			// aapt resource value: 0x7f0c021c
			public const int lblSaved = 2131493404;
			
			// aapt resource value: 0x7f0c021d
			public const int lblSelectATrex = 2131493405;
			
			// aapt resource value: 0x7f0c021e
			public const int lblSettings = 2131493406;
			
			// aapt resource value: 0x7f0c00a3
			public const int lblShortDescription = 2131493027;
			
			// aapt resource value: 0x7f0c016a
			public const int lblState = 2131493226;
			
			// aapt resource value: 0x7f0c0184
			public const int lblSubDescription = 2131493252;
			
			// aapt resource value: 0x7f0c0173
			public const int lblUD1Text = 2131493235;
			
			// aapt resource value: 0x7f0c0174
			public const int lblUD2Text = 2131493236;
			
			// aapt resource value: 0x7f0c0175
			public const int lblUD3Text = 2131493237;
			
			// aapt resource value: 0x7f0c0176
			public const int lblUD4Text = 2131493238;
			
			// aapt resource value: 0x7f0c0156
			public const int line1 = 2131493206;
			
			// aapt resource value: 0x7f0c015a
			public const int line3 = 2131493210;
			
			// aapt resource value: 0x7f0c0080
			public const int linearLayout1 = 2131492992;
			
			// aapt resource value: 0x7f0c0001
			public const int listMode = 2131492865;
			
			// aapt resource value: 0x7f0c0041
			public const int list_item = 2131492929;
			
			// aapt resource value: 0x7f0c0087
			public const int lvFriendList = 2131492999;
			
			// aapt resource value: 0x7f0c0112
			public const int lvTrexCategories = 2131493138;
			
			// aapt resource value: 0x7f0c0180
			public const int lvTrexListings = 2131493248;
			
			// aapt resource value: 0x7f0c0102
			public const int lvTrexNearBy = 2131493122;
			
			// aapt resource value: 0x7f0c01b0
			public const int lvTrexTypes = 2131493296;
			
			// aapt resource value: 0x7f0c0104
			public const int lvUserComments = 2131493124;
			
			// aapt resource value: 0x7f0c00c7
			public const int map = 2131493063;
			
			// aapt resource value: 0x7f0c021f
			public const int mapView = 2131493407;
			
			// aapt resource value: 0x7f0c002b
			public const int match_parent = 2131492907;
			
			// aapt resource value: 0x7f0c0154
			public const int media_actions = 2131493204;
			
			// aapt resource value: 0x7f0c0118
			public const int media_route_control_frame = 2131493144;
			
			// aapt resource value: 0x7f0c0114
			public const int media_route_list = 2131493140;
			
			// aapt resource value: 0x7f0c011e
			public const int media_route_volume_layout = 2131493150;
			
			// aapt resource value: 0x7f0c011f
			public const int media_route_volume_slider = 2131493151;
			
			// aapt resource value: 0x7f0c000b
			public const int middle = 2131492875;
			
			// aapt resource value: 0x7f0c0032
			public const int monochrome = 2131492914;
			
			// aapt resource value: 0x7f0c0018
			public const int multiply = 2131492888;
			
			// aapt resource value: 0x7f0c0220
			public const int myButton = 2131493408;
			
			// aapt resource value: 0x7f0c000d
			public const int never = 2131492877;
			
			// aapt resource value: 0x7f0c0003
			public const int none = 2131492867;
			
			// aapt resource value: 0x7f0c0000
			public const int normal = 2131492864;
			
			// aapt resource value: 0x7f0c0044
			public const int parentPanel = 2131492932;
			
			// aapt resource value: 0x7f0c011b
			public const int play_pause = 2131493147;
			
			// aapt resource value: 0x7f0c0025
			public const int production = 2131492901;
			
			// aapt resource value: 0x7f0c0221
			public const int progressBar1 = 2131493409;
			
			// aapt resource value: 0x7f0c0222
			public const int progressBar_bordered = 2131493410;
			
			// aapt resource value: 0x7f0c0069
			public const int progressIndicator = 2131492969;
			
			// aapt resource value: 0x7f0c001f
			public const int progress_circular = 2131492895;
			
			// aapt resource value: 0x7f0c0020
			public const int progress_horizontal = 2131492896;
			
			// aapt resource value: 0x7f0c0051
			public const int radio = 2131492945;
			
			// aapt resource value: 0x7f0c006b
			public const int relativeLayout1 = 2131492971;
			
			// aapt resource value: 0x7f0c0073
			public const int relativeLayout2 = 2131492979;
			
			// aapt resource value: 0x7f0c0116
			public const int route_name = 2131493142;
			
			// aapt resource value: 0x7f0c0027
			public const int sandbox = 2131492903;
			
			// aapt resource value: 0x7f0c0034
			public const int satellite = 2131492916;
			
			// aapt resource value: 0x7f0c0019
			public const int screen = 2131492889;
			
			// aapt resource value: 0x7f0c0049
			public const int scrollView = 2131492937;
			
			// aapt resource value: 0x7f0c00cd
			public const int scrollView1 = 2131493069;
			
			// aapt resource value: 0x7f0c00bc
			public const int scrollViewLevel = 2131493052;
			
			// aapt resource value: 0x7f0c005b
			public const int search_badge = 2131492955;
			
			// aapt resource value: 0x7f0c005a
			public const int search_bar = 2131492954;
			
			// aapt resource value: 0x7f0c005c
			public const int search_button = 2131492956;
			
			// aapt resource value: 0x7f0c0061
			public const int search_close_btn = 2131492961;
			
			// aapt resource value: 0x7f0c005d
			public const int search_edit_frame = 2131492957;
			
			// aapt resource value: 0x7f0c0063
			public const int search_go_btn = 2131492963;
			
			// aapt resource value: 0x7f0c005e
			public const int search_mag_icon = 2131492958;
			
			// aapt resource value: 0x7f0c005f
			public const int search_plate = 2131492959;
			
			// aapt resource value: 0x7f0c0060
			public const int search_src_text = 2131492960;
			
			// aapt resource value: 0x7f0c0064
			public const int search_voice_btn = 2131492964;
			
			// aapt resource value: 0x7f0c0223
			public const int seekBarScroll = 2131493411;
			
			// aapt resource value: 0x7f0c0065
			public const int select_dialog_listview = 2131492965;
			
			// aapt resource value: 0x7f0c002a
			public const int selectionDetails = 2131492906;
			
			// aapt resource value: 0x7f0c0117
			public const int settings = 2131493143;
			
			// aapt resource value: 0x7f0c0050
			public const int shortcut = 2131492944;
			
			// aapt resource value: 0x7f0c0008
			public const int showCustom = 2131492872;
			
			// aapt resource value: 0x7f0c0005
			public const int showHome = 2131492869;
			
			// aapt resource value: 0x7f0c0007
			public const int showTitle = 2131492871;
			
			// aapt resource value: 0x7f0c0033
			public const int slide = 2131492915;
			
			// aapt resource value: 0x7f0c00a0
			public const int slider = 2131493024;
			
			// aapt resource value: 0x7f0c0079
			public const int sliderTime = 2131492985;
			
			// aapt resource value: 0x7f0c0021
			public const int split_action_bar = 2131492897;
			
			// aapt resource value: 0x7f0c0017
			public const int src_atop = 2131492887;
			
			// aapt resource value: 0x7f0c0016
			public const int src_in = 2131492886;
			
			// aapt resource value: 0x7f0c0015
			public const int src_over = 2131492885;
			
			// aapt resource value: 0x7f0c0153
			public const int status_bar_latest_event_content = 2131493203;
			
			// aapt resource value: 0x7f0c0122
			public const int stop = 2131493154;
			
			// aapt resource value: 0x7f0c0028
			public const int strict_sandbox = 2131492904;
			
			// aapt resource value: 0x7f0c0062
			public const int submit_area = 2131492962;
			
			// aapt resource value: 0x7f0c011d
			public const int subtitle = 2131493149;
			
			// aapt resource value: 0x7f0c0002
			public const int tabMode = 2131492866;
			
			// aapt resource value: 0x7f0c016f
			public const int tableLayout1 = 2131493231;
			
			// aapt resource value: 0x7f0c014e
			public const int tableRow1 = 2131493198;
			
			// aapt resource value: 0x7f0c014f
			public const int tableRow2 = 2131493199;
			
			// aapt resource value: 0x7f0c0150
			public const int tableRow3 = 2131493200;
			
			// aapt resource value: 0x7f0c014d
			public const int tableView = 2131493197;
			
			// aapt resource value: 0x7f0c0035
			public const int terrain = 2131492917;
			
			// aapt resource value: 0x7f0c0026
			public const int test = 2131492902;
			
			// aapt resource value: 0x7f0c015b
			public const int text = 2131493211;
			
			// aapt resource value: 0x7f0c0159
			public const int text2 = 2131493209;
			
			// aapt resource value: 0x7f0c00d5
			public const int textCity = 2131493077;
			
			// aapt resource value: 0x7f0c0163
			public const int textComments = 2131493219;
			
			// aapt resource value: 0x7f0c00dd
			public const int textCopyright = 2131493085;
			
			// aapt resource value: 0x7f0c00db
			public const int textCountry = 2131493083;
			
			// aapt resource value: 0x7f0c016e
			public const int textCreatedBy = 2131493230;
			
			// aapt resource value: 0x7f0c013e
			public const int textDescription = 2131493182;
			
			// aapt resource value: 0x7f0c0140
			public const int textDescriptionLong = 2131493184;
			
			// aapt resource value: 0x7f0c01cd
			public const int textDescriptionShort = 2131493325;
			
			// aapt resource value: 0x7f0c0132
			public const int textEmail = 2131493170;
			
			// aapt resource value: 0x7f0c018c
			public const int textEmailConfirm = 2131493260;
			
			// aapt resource value: 0x7f0c0139
			public const int textEndsDate = 2131493177;
			
			// aapt resource value: 0x7f0c0129
			public const int textEndsOn = 2131493161;
			
			// aapt resource value: 0x7f0c018e
			public const int textFirstName = 2131493262;
			
			// aapt resource value: 0x7f0c0224
			public const int textGeoSpotDescriptionLongPreview = 2131493412;
			
			// aapt resource value: 0x7f0c0225
			public const int textGeoSpotDescriptionShortPreview = 2131493413;
			
			// aapt resource value: 0x7f0c00b9
			public const int textKeyPadID = 2131493049;
			
			// aapt resource value: 0x7f0c0192
			public const int textLastName = 2131493266;
			
			// aapt resource value: 0x7f0c0144
			public const int textLevel = 2131493188;
			
			// aapt resource value: 0x7f0c00ce
			public const int textLongDescription = 2131493070;
			
			// aapt resource value: 0x7f0c012b
			public const int textMediaCnt = 2131493163;
			
			// aapt resource value: 0x7f0c0188
			public const int textPassword = 2131493256;
			
			// aapt resource value: 0x7f0c018a
			public const int textPasswordConfirm = 2131493258;
			
			// aapt resource value: 0x7f0c00e1
			public const int textPhoneNumber = 2131493089;
			
			// aapt resource value: 0x7f0c00d9
			public const int textPostal = 2131493081;
			
			// aapt resource value: 0x7f0c0130
			public const int textPostalCode = 2131493168;
			
			// aapt resource value: 0x7f0c00bb
			public const int textSearch = 2131493051;
			
			// aapt resource value: 0x7f0c0125
			public const int textShortDescription = 2131493157;
			
			// aapt resource value: 0x7f0c014c
			public const int textSort = 2131493196;
			
			// aapt resource value: 0x7f0c004a
			public const int textSpacerNoButtons = 2131492938;
			
			// aapt resource value: 0x7f0c00df
			public const int textSponsor = 2131493087;
			
			// aapt resource value: 0x7f0c0138
			public const int textStartsDate = 2131493176;
			
			// aapt resource value: 0x7f0c0127
			public const int textStartsOn = 2131493159;
			
			// aapt resource value: 0x7f0c00d7
			public const int textState = 2131493079;
			
			// aapt resource value: 0x7f0c008e
			public const int textStatus = 2131493006;
			
			// aapt resource value: 0x7f0c0226
			public const int textTitle = 2131493414;
			
			// aapt resource value: 0x7f0c008a
			public const int textTrexCnt = 2131493002;
			
			// aapt resource value: 0x7f0c00e5
			public const int textUserDef1 = 2131493093;
			
			// aapt resource value: 0x7f0c00e7
			public const int textUserDef2 = 2131493095;
			
			// aapt resource value: 0x7f0c00e9
			public const int textUserDef3 = 2131493097;
			
			// aapt resource value: 0x7f0c00eb
			public const int textUserDef4 = 2131493099;
			
			// aapt resource value: 0x7f0c00ed
			public const int textUserDef5 = 2131493101;
			
			// aapt resource value: 0x7f0c00ef
			public const int textUserDef6 = 2131493103;
			
			// aapt resource value: 0x7f0c00f1
			public const int textUserDef7 = 2131493105;
			
			// aapt resource value: 0x7f0c00f3
			public const int textUserDef8 = 2131493107;
			
			// aapt resource value: 0x7f0c008c
			public const int textUserName = 2131493004;
			
			// aapt resource value: 0x7f0c0186
			public const int textUsername = 2131493254;
			
			// aapt resource value: 0x7f0c0227
			public const int textViewBody = 2131493415;
			
			// aapt resource value: 0x7f0c0228
			public const int textViewLabelUserDef1 = 2131493416;
			
			// aapt resource value: 0x7f0c0229
			public const int textViewLabelUserDef2 = 2131493417;
			
			// aapt resource value: 0x7f0c022a
			public const int textViewLabelUserDef3 = 2131493418;
			
			// aapt resource value: 0x7f0c022b
			public const int textViewLabelUserDef4 = 2131493419;
			
			// aapt resource value: 0x7f0c022c
			public const int textViewLabelUserDef5 = 2131493420;
			
			// aapt resource value: 0x7f0c022d
			public const int textViewLabelUserDef6 = 2131493421;
			
			// aapt resource value: 0x7f0c022e
			public const int textViewLabelUserDef7 = 2131493422;
			
			// aapt resource value: 0x7f0c022f
			public const int textViewLabelUserDef8 = 2131493423;
			
			// aapt resource value: 0x7f0c0230
			public const int textViewUserDef1 = 2131493424;
			
			// aapt resource value: 0x7f0c0231
			public const int textViewUserDef2 = 2131493425;
			
			// aapt resource value: 0x7f0c0232
			public const int textViewUserDef3 = 2131493426;
			
			// aapt resource value: 0x7f0c0233
			public const int textViewUserDef4 = 2131493427;
			
			// aapt resource value: 0x7f0c0234
			public const int textViewUserDef5 = 2131493428;
			
			// aapt resource value: 0x7f0c0235
			public const int textViewUserDef6 = 2131493429;
			
			// aapt resource value: 0x7f0c0236
			public const int textViewUserDef7 = 2131493430;
			
			// aapt resource value: 0x7f0c0237
			public const int textViewUserDef8 = 2131493431;
			
			// aapt resource value: 0x7f0c0238
			public const int textViewpass = 2131493432;
			
			// aapt resource value: 0x7f0c00e3
			public const int textWebsite = 2131493091;
			
			// aapt resource value: 0x7f0c011c
			public const int text_wrapper = 2131493148;
			
			// aapt resource value: 0x7f0c0239
			public const int textpass = 2131493433;
			
			// aapt resource value: 0x7f0c023a
			public const int textusername = 2131493434;
			
			// aapt resource value: 0x7f0c006e
			public const int textviewBody = 2131492974;
			
			// aapt resource value: 0x7f0c0157
			public const int time = 2131493207;
			
			// aapt resource value: 0x7f0c0043
			public const int title = 2131492931;
			
			// aapt resource value: 0x7f0c0115
			public const int title_bar = 2131493141;
			
			// aapt resource value: 0x7f0c0046
			public const int title_template = 2131492934;
			
			// aapt resource value: 0x7f0c0045
			public const int topPanel = 2131492933;
			
			// aapt resource value: 0x7f0c023b
			public const int trexDescength = 2131493435;
			
			// aapt resource value: 0x7f0c0124
			public const int trexDescription = 2131493156;
			
			// aapt resource value: 0x7f0c023c
			public const int tvErrors = 2131493436;
			
			// aapt resource value: 0x7f0c0092
			public const int txtAuthCode = 2131493010;
			
			// aapt resource value: 0x7f0c0022
			public const int up = 2131492898;
			
			// aapt resource value: 0x7f0c0004
			public const int useLogo = 2131492868;
			
			// aapt resource value: 0x7f0c00b5
			public const int v1_ActivityIndicator = 2131493045;
			
			// aapt resource value: 0x7f0c00b3
			public const int v1_Background = 2131493043;
			
			// aapt resource value: 0x7f0c00b4
			public const int v1_buttonImage = 2131493044;
			
			// aapt resource value: 0x7f0c00b7
			public const int v1_lblDescription = 2131493047;
			
			// aapt resource value: 0x7f0c00b6
			public const int v1_lblDistance = 2131493046;
			
			// aapt resource value: 0x7f0c00b0
			public const int v2_ActivityIndicator = 2131493040;
			
			// aapt resource value: 0x7f0c00ae
			public const int v2_Background = 2131493038;
			
			// aapt resource value: 0x7f0c00af
			public const int v2_buttonImage = 2131493039;
			
			// aapt resource value: 0x7f0c00b2
			public const int v2_lblDescription = 2131493042;
			
			// aapt resource value: 0x7f0c00b1
			public const int v2_lblDistance = 2131493041;
			
			// aapt resource value: 0x7f0c00ab
			public const int v3_ActivityIndicator = 2131493035;
			
			// aapt resource value: 0x7f0c00a9
			public const int v3_Background = 2131493033;
			
			// aapt resource value: 0x7f0c00aa
			public const int v3_buttonImage = 2131493034;
			
			// aapt resource value: 0x7f0c00ad
			public const int v3_lblDescription = 2131493037;
			
			// aapt resource value: 0x7f0c00ac
			public const int v3_lblDistance = 2131493036;
			
			// aapt resource value: 0x7f0c00a6
			public const int v4_ActivityIndicator = 2131493030;
			
			// aapt resource value: 0x7f0c00a4
			public const int v4_Background = 2131493028;
			
			// aapt resource value: 0x7f0c00a5
			public const int v4_buttonImage = 2131493029;
			
			// aapt resource value: 0x7f0c00a8
			public const int v4_lblDescription = 2131493032;
			
			// aapt resource value: 0x7f0c00a7
			public const int v4_lblDistance = 2131493031;
			
			// aapt resource value: 0x7f0c0113
			public const int videoView1 = 2131493139;
			
			// aapt resource value: 0x7f0c023d
			public const int webView = 2131493437;
			
			// aapt resource value: 0x7f0c007f
			public const int webView1 = 2131492991;
			
			// aapt resource value: 0x7f0c0010
			public const int withText = 2131492880;
			
			// aapt resource value: 0x7f0c0014
			public const int wrap_content = 2131492884;
			
			static Id() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Id() {
			}
		}
		
		public class Integer {
			
			// aapt resource value: 0x7f0a0001
			public const int abc_config_activityDefaultDur = 2131361793;
			
			// aapt resource value: 0x7f0a0002
			public const int abc_config_activityShortDur = 2131361794;
			
			// aapt resource value: 0x7f0a0000
			public const int abc_max_action_buttons = 2131361792;
			
			// aapt resource value: 0x7f0a0003
			public const int cancel_button_image_alpha = 2131361795;
			
			// aapt resource value: 0x7f0a0005
			public const int google_play_services_version = 2131361797;
			
			// aapt resource value: 0x7f0a0004
			public const int status_bar_notification_info_maxnum = 2131361796;
			
			static Integer() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Integer() {
			}
		}
		
		public class Layout {
			
			// aapt resource value: 0x7f030000
			public const int abc_action_bar_title_item = 2130903040;
			
			// aapt resource value: 0x7f030001
			public const int abc_action_bar_up_container = 2130903041;
			
			// aapt resource value: 0x7f030002
			public const int abc_action_bar_view_list_nav_layout = 2130903042;
			
			// aapt resource value: 0x7f030003
			public const int abc_action_menu_item_layout = 2130903043;
			
			// aapt resource value: 0x7f030004
			public const int abc_action_menu_layout = 2130903044;
			
			// aapt resource value: 0x7f030005
			public const int abc_action_mode_bar = 2130903045;
			
			// aapt resource value: 0x7f030006
			public const int abc_action_mode_close_item_material = 2130903046;
			
			// aapt resource value: 0x7f030007
			public const int abc_activity_chooser_view = 2130903047;
			
			// aapt resource value: 0x7f030008
			public const int abc_activity_chooser_view_list_item = 2130903048;
			
			// aapt resource value: 0x7f030009
			public const int abc_alert_dialog_material = 2130903049;
			
			// aapt resource value: 0x7f03000a
			public const int abc_dialog_title_material = 2130903050;
			
			// aapt resource value: 0x7f03000b
			public const int abc_expanded_menu_layout = 2130903051;
			
			// aapt resource value: 0x7f03000c
			public const int abc_list_menu_item_checkbox = 2130903052;
			
			// aapt resource value: 0x7f03000d
			public const int abc_list_menu_item_icon = 2130903053;
			
			// aapt resource value: 0x7f03000e
			public const int abc_list_menu_item_layout = 2130903054;
			
			// aapt resource value: 0x7f03000f
			public const int abc_list_menu_item_radio = 2130903055;
			
			// aapt resource value: 0x7f030010
			public const int abc_popup_menu_item_layout = 2130903056;
			
			// aapt resource value: 0x7f030011
			public const int abc_screen_content_include = 2130903057;
			
			// aapt resource value: 0x7f030012
			public const int abc_screen_simple = 2130903058;
			
			// aapt resource value: 0x7f030013
			public const int abc_screen_simple_overlay_action_mode = 2130903059;
			
			// aapt resource value: 0x7f030014
			public const int abc_screen_toolbar = 2130903060;
			
			// aapt resource value: 0x7f030015
			public const int abc_search_dropdown_item_icons_2line = 2130903061;
			
			// aapt resource value: 0x7f030016
			public const int abc_search_view = 2130903062;
			
			// aapt resource value: 0x7f030017
			public const int abc_select_dialog_material = 2130903063;
			
			// aapt resource value: 0x7f030018
			public const int abc_simple_dropdown_hint = 2130903064;
			
			// aapt resource value: 0x7f030019
			public const int ActionDialog = 2130903065;
			
			// aapt resource value: 0x7f030057
			public const int ActionDialogViewController = 2130903127;
			
			// aapt resource value: 0x7f03001a
			public const int Ads_Fullscreen = 2130903066;
			
			// aapt resource value: 0x7f030058
			public const int AdsFullscreen = 2130903128;
			
			// aapt resource value: 0x7f030059
			public const int alert_window_view = 2130903129;
			
			// aapt resource value: 0x7f03001b
			public const int AlertWindow = 2130903067;
			
			// aapt resource value: 0x7f03005a
			public const int audiorecorder_view = 2130903130;
			
			// aapt resource value: 0x7f03001c
			public const int AudioRecorderViewController = 2130903068;
			
			// aapt resource value: 0x7f03001d
			public const int AuthorizationViewController = 2130903069;
			
			// aapt resource value: 0x7f03005b
			public const int AuthorizationViewController_view = 2130903131;
			
			// aapt resource value: 0x7f03001e
			public const int DebugInformation = 2130903070;
			
			// aapt resource value: 0x7f03005c
			public const int DebugLogs = 2130903132;
			
			// aapt resource value: 0x7f03001f
			public const int FriendList = 2130903071;
			
			// aapt resource value: 0x7f030020
			public const int FriendList_CellView = 2130903072;
			
			// aapt resource value: 0x7f030021
			public const int FriendsSearch = 2130903073;
			
			// aapt resource value: 0x7f030022
			public const int GeoTrexAuthorization = 2130903074;
			
			// aapt resource value: 0x7f030023
			public const int GeoTrexItemMapView = 2130903075;
			
			// aapt resource value: 0x7f030024
			public const int GeoTrexItemsScroller = 2130903076;
			
			// aapt resource value: 0x7f030025
			public const int GeoTrexMapView = 2130903077;
			
			// aapt resource value: 0x7f030026
			public const int GeoTrexpedition = 2130903078;
			
			// aapt resource value: 0x7f030027
			public const int GeoTrexpeditionAdditionalInfo = 2130903079;
			
			// aapt resource value: 0x7f03005d
			public const int GeoTrexpeditionCampDefs = 2130903133;
			
			// aapt resource value: 0x7f030028
			public const int GeoTrexpeditionItems = 2130903080;
			
			// aapt resource value: 0x7f030029
			public const int GeoTrexpeditionNotifierCellView = 2130903081;
			
			// aapt resource value: 0x7f03002a
			public const int GeoTrexpeditionNotifierView = 2130903082;
			
			// aapt resource value: 0x7f03002b
			public const int GeoTrexpeditionUserComments = 2130903083;
			
			// aapt resource value: 0x7f03002c
			public const int GeoTrexpeditionUserDefs = 2130903084;
			
			// aapt resource value: 0x7f03005e
			public const int LayoutSearchTrex = 2130903134;
			
			// aapt resource value: 0x7f03002d
			public const int MainSubMenu = 2130903085;
			
			// aapt resource value: 0x7f03002e
			public const int MediaPlayer = 2130903086;
			
			// aapt resource value: 0x7f03005f
			public const int MGTREXITEMCELLVIEW_GENERAL = 2130903135;
			
			// aapt resource value: 0x7f030060
			public const int MGTREXTYPESCELLVIEW = 2130903136;
			
			// aapt resource value: 0x7f030061
			public const int MGUSERCOMMENTSCELLVIEW = 2130903137;
			
			// aapt resource value: 0x7f03002f
			public const int mr_media_route_chooser_dialog = 2130903087;
			
			// aapt resource value: 0x7f030030
			public const int mr_media_route_controller_material_dialog_b = 2130903088;
			
			// aapt resource value: 0x7f030031
			public const int mr_media_route_list_item = 2130903089;
			
			// aapt resource value: 0x7f030032
			public const int MyGeoTrexCellView = 2130903090;
			
			// aapt resource value: 0x7f030033
			public const int MyGeoTrexItemCellView = 2130903091;
			
			// aapt resource value: 0x7f030034
			public const int MyGeoTrexSave = 2130903092;
			
			// aapt resource value: 0x7f030035
			public const int NewGeoTrexItemAdditionalInfo = 2130903093;
			
			// aapt resource value: 0x7f030036
			public const int NewGeoTrexpedition = 2130903094;
			
			// aapt resource value: 0x7f030037
			public const int NewGeoTrexpedition_UserDefs = 2130903095;
			
			// aapt resource value: 0x7f030038
			public const int NewGeoTrexpeditionItem = 2130903096;
			
			// aapt resource value: 0x7f030039
			public const int NewGeoTrexpeditionItems = 2130903097;
			
			// aapt resource value: 0x7f03003a
			public const int notification_media_action = 2130903098;
			
			// aapt resource value: 0x7f03003b
			public const int notification_media_cancel_action = 2130903099;
			
			// aapt resource value: 0x7f03003c
			public const int notification_template_big_media = 2130903100;
			
			// aapt resource value: 0x7f03003d
			public const int notification_template_big_media_narrow = 2130903101;
			
			// aapt resource value: 0x7f03003e
			public const int notification_template_lines = 2130903102;
			
			// aapt resource value: 0x7f03003f
			public const int notification_template_media = 2130903103;
			
			// aapt resource value: 0x7f030040
			public const int notification_template_part_chronometer = 2130903104;
			
			// aapt resource value: 0x7f030041
			public const int notification_template_part_time = 2130903105;
			
			// aapt resource value: 0x7f030042
			public const int Picker_DateType = 2130903106;
			
			// aapt resource value: 0x7f030043
			public const int RateTrex = 2130903107;
			
			// aapt resource value: 0x7f030062
			public const int ScrollerTemplate7 = 2130903138;
			
			// aapt resource value: 0x7f030044
			public const int Search = 2130903108;
			
			// aapt resource value: 0x7f030045
			public const int SecondSplash = 2130903109;
			
			// aapt resource value: 0x7f030046
			public const int select_dialog_item_material = 2130903110;
			
			// aapt resource value: 0x7f030047
			public const int select_dialog_multichoice_material = 2130903111;
			
			// aapt resource value: 0x7f030048
			public const int select_dialog_singlechoice_material = 2130903112;
			
			// aapt resource value: 0x7f030049
			public const int Select_NewMyGeotrexViewController = 2130903113;
			
			// aapt resource value: 0x7f03004a
			public const int SelectPicOrMovieDialog = 2130903114;
			
			// aapt resource value: 0x7f03004b
			public const int support_simple_spinner_dropdown_item = 2130903115;
			
			// aapt resource value: 0x7f03004c
			public const int TextInputViewController = 2130903116;
			
			// aapt resource value: 0x7f03004d
			public const int TrexItemCellView_General = 2130903117;
			
			// aapt resource value: 0x7f03004e
			public const int TrexListings = 2130903118;
			
			// aapt resource value: 0x7f030063
			public const int TrexMapView = 2130903139;
			
			// aapt resource value: 0x7f03004f
			public const int TrexTypesCellView = 2130903119;
			
			// aapt resource value: 0x7f030050
			public const int User_CreateAccount = 2130903120;
			
			// aapt resource value: 0x7f030051
			public const int User_Login = 2130903121;
			
			// aapt resource value: 0x7f030052
			public const int UserCommentsCellView = 2130903122;
			
			// aapt resource value: 0x7f030053
			public const int UserSettingsTrexTypesCellView = 2130903123;
			
			// aapt resource value: 0x7f030064
			public const int USERSETTINGSTREXTYPESCELLVIEW = 2130903140;
			
			// aapt resource value: 0x7f030065
			public const int UserSettingsView = 2130903141;
			
			// aapt resource value: 0x7f030054
			public const int UserSettingsViewController = 2130903124;
			
			// aapt resource value: 0x7f030055
			public const int Wizzard_MyGeoTrex_Create = 2130903125;
			
			// aapt resource value: 0x7f030056
			public const int Wizzard_MyGeoTrex_Items_Create = 2130903126;
			
			static Layout() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Layout() {
			}
		}
		
		public class Raw {
			
			// aapt resource value: 0x7f050000
			public const int gtm_analytics = 2131034112;
			
			static Raw() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Raw() {
			}
		}
		
		public class String {
			
			// aapt resource value: 0x7f06004a
			public const int ApplicationName = 2131099722;
			
			// aapt resource value: 0x7f060049
			public const int Hello = 2131099721;
			
			// aapt resource value: 0x7f06000a
			public const int abc_action_bar_home_description = 2131099658;
			
			// aapt resource value: 0x7f060017
			public const int abc_action_bar_home_description_format = 2131099671;
			
			// aapt resource value: 0x7f060018
			public const int abc_action_bar_home_subtitle_description_format = 2131099672;
			
			// aapt resource value: 0x7f06000b
			public const int abc_action_bar_up_description = 2131099659;
			
			// aapt resource value: 0x7f06000c
			public const int abc_action_menu_overflow_description = 2131099660;
			
			// aapt resource value: 0x7f06000d
			public const int abc_action_mode_done = 2131099661;
			
			// aapt resource value: 0x7f06000e
			public const int abc_activity_chooser_view_see_all = 2131099662;
			
			// aapt resource value: 0x7f06000f
			public const int abc_activitychooserview_choose_application = 2131099663;
			
			// aapt resource value: 0x7f060019
			public const int abc_search_hint = 2131099673;
			
			// aapt resource value: 0x7f060010
			public const int abc_searchview_description_clear = 2131099664;
			
			// aapt resource value: 0x7f060011
			public const int abc_searchview_description_query = 2131099665;
			
			// aapt resource value: 0x7f060012
			public const int abc_searchview_description_search = 2131099666;
			
			// aapt resource value: 0x7f060013
			public const int abc_searchview_description_submit = 2131099667;
			
			// aapt resource value: 0x7f060014
			public const int abc_searchview_description_voice = 2131099668;
			
			// aapt resource value: 0x7f060015
			public const int abc_shareactionprovider_share_with = 2131099669;
			
			// aapt resource value: 0x7f060016
			public const int abc_shareactionprovider_share_with_application = 2131099670;
			
			// aapt resource value: 0x7f06001a
			public const int abc_toolbar_collapse_description = 2131099674;
			
			// aapt resource value: 0x7f060022
			public const int accept = 2131099682;
			
			// aapt resource value: 0x7f060027
			public const int auth_google_play_services_client_facebook_display_name = 2131099687;
			
			// aapt resource value: 0x7f060026
			public const int auth_google_play_services_client_google_display_name = 2131099686;
			
			// aapt resource value: 0x7f06001e
			public const int cast_notification_connected_message = 2131099678;
			
			// aapt resource value: 0x7f06001d
			public const int cast_notification_connecting_message = 2131099677;
			
			// aapt resource value: 0x7f06001f
			public const int cast_notification_disconnect = 2131099679;
			
			// aapt resource value: 0x7f06002a
			public const int common_android_wear_notification_needs_update_text = 2131099690;
			
			// aapt resource value: 0x7f060037
			public const int common_android_wear_update_text = 2131099703;
			
			// aapt resource value: 0x7f060035
			public const int common_android_wear_update_title = 2131099701;
			
			// aapt resource value: 0x7f060045
			public const int common_google_play_services_api_unavailable_text = 2131099717;
			
			// aapt resource value: 0x7f060033
			public const int common_google_play_services_enable_button = 2131099699;
			
			// aapt resource value: 0x7f060032
			public const int common_google_play_services_enable_text = 2131099698;
			
			// aapt resource value: 0x7f060031
			public const int common_google_play_services_enable_title = 2131099697;
			
			// aapt resource value: 0x7f06002c
			public const int common_google_play_services_error_notification_requested_by_msg = 2131099692;
			
			// aapt resource value: 0x7f060030
			public const int common_google_play_services_install_button = 2131099696;
			
			// aapt resource value: 0x7f06002e
			public const int common_google_play_services_install_text_phone = 2131099694;
			
			// aapt resource value: 0x7f06002f
			public const int common_google_play_services_install_text_tablet = 2131099695;
			
			// aapt resource value: 0x7f06002d
			public const int common_google_play_services_install_title = 2131099693;
			
			// aapt resource value: 0x7f06003d
			public const int common_google_play_services_invalid_account_text = 2131099709;
			
			// aapt resource value: 0x7f06003c
			public const int common_google_play_services_invalid_account_title = 2131099708;
			
			// aapt resource value: 0x7f06002b
			public const int common_google_play_services_needs_enabling_title = 2131099691;
			
			// aapt resource value: 0x7f06003b
			public const int common_google_play_services_network_error_text = 2131099707;
			
			// aapt resource value: 0x7f06003a
			public const int common_google_play_services_network_error_title = 2131099706;
			
			// aapt resource value: 0x7f060029
			public const int common_google_play_services_notification_needs_update_title = 2131099689;
			
			// aapt resource value: 0x7f060028
			public const int common_google_play_services_notification_ticker = 2131099688;
			
			// aapt resource value: 0x7f060047
			public const int common_google_play_services_sign_in_failed_text = 2131099719;
			
			// aapt resource value: 0x7f060046
			public const int common_google_play_services_sign_in_failed_title = 2131099718;
			
			// aapt resource value: 0x7f06003e
			public const int common_google_play_services_unknown_issue = 2131099710;
			
			// aapt resource value: 0x7f060040
			public const int common_google_play_services_unsupported_text = 2131099712;
			
			// aapt resource value: 0x7f06003f
			public const int common_google_play_services_unsupported_title = 2131099711;
			
			// aapt resource value: 0x7f060041
			public const int common_google_play_services_update_button = 2131099713;
			
			// aapt resource value: 0x7f060036
			public const int common_google_play_services_update_text = 2131099702;
			
			// aapt resource value: 0x7f060034
			public const int common_google_play_services_update_title = 2131099700;
			
			// aapt resource value: 0x7f060039
			public const int common_google_play_services_updating_text = 2131099705;
			
			// aapt resource value: 0x7f060038
			public const int common_google_play_services_updating_title = 2131099704;
			
			// aapt resource value: 0x7f060044
			public const int common_open_on_phone = 2131099716;
			
			// aapt resource value: 0x7f060042
			public const int common_signin_button_text = 2131099714;
			
			// aapt resource value: 0x7f060043
			public const int common_signin_button_text_long = 2131099715;
			
			// aapt resource value: 0x7f060025
			public const int create_calendar_message = 2131099685;
			
			// aapt resource value: 0x7f060024
			public const int create_calendar_title = 2131099684;
			
			// aapt resource value: 0x7f060023
			public const int decline = 2131099683;
			
			// aapt resource value: 0x7f060048
			public const int library_name = 2131099720;
			
			// aapt resource value: 0x7f060000
			public const int mr_media_route_button_content_description = 2131099648;
			
			// aapt resource value: 0x7f060001
			public const int mr_media_route_chooser_searching = 2131099649;
			
			// aapt resource value: 0x7f060002
			public const int mr_media_route_chooser_title = 2131099650;
			
			// aapt resource value: 0x7f060003
			public const int mr_media_route_controller_disconnect = 2131099651;
			
			// aapt resource value: 0x7f060006
			public const int mr_media_route_controller_pause = 2131099654;
			
			// aapt resource value: 0x7f060007
			public const int mr_media_route_controller_play = 2131099655;
			
			// aapt resource value: 0x7f060008
			public const int mr_media_route_controller_settings_description = 2131099656;
			
			// aapt resource value: 0x7f060009
			public const int mr_media_route_controller_stop = 2131099657;
			
			// aapt resource value: 0x7f060004
			public const int mr_system_route_name = 2131099652;
			
			// aapt resource value: 0x7f060005
			public const int mr_user_route_category_name = 2131099653;
			
			// aapt resource value: 0x7f06001b
			public const int status_bar_notification_info_overflow = 2131099675;
			
			// aapt resource value: 0x7f060021
			public const int store_picture_message = 2131099681;
			
			// aapt resource value: 0x7f060020
			public const int store_picture_title = 2131099680;
			
			// aapt resource value: 0x7f06001c
			public const int wallet_buy_button_place_holder = 2131099676;
			
			static String() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private String() {
			}
		}
	}
}
#pragma warning restore 1591
