/*
 * Central table of server endpoints and local storage roots. Most endpoints are compile-time
 * constants made by joining the shared prefix HTTP_URL with a controller/action path such as
 * "User/Login", so editing that one prefix moves all of them. The knowledge-data and
 * book-directory endpoints are instead joined from a separate literal host and do not follow
 * HTTP_URL. Two static fields expose Unity's streaming-assets folder and writable persistent-data
 * folder, and HttpBaseUrl is a settable property kept beside them.
 */
using UnityEngine;

/// <summary>
/// Because every URL here is a const, C# resolves the concatenations at compile time whatever the
/// declaration order, which is why VersionURL can use HTTP_URL before it is declared. Reading a
/// const does not run this class's static initializer; only touching dataPath, writeableFilePath or
/// HttpBaseUrl does.
/// </summary>
public class HttpCode
{
    /// <summary>
    /// This is static rather than const because Unity supplies the value at runtime, when the type
    /// is first initialized. Streaming assets ship inside the build and are read-only, and on some
    /// platforms this path lies inside the app archive, where plain file IO cannot open it.
    /// </summary>
    public static string dataPath = Application.streamingAssetsPath;
    /// <summary>
    /// Unity's per-install writable folder, which survives app restarts, so files written or cached
    /// at runtime belong under this root rather than dataPath.
    /// </summary>
    public static string writeableFilePath = Application.persistentDataPath;

    // 版本
    public const string VersionURL = HTTP_URL + "Version/GetVersion";

    // 开放地址
    public const string HTTP_URL = "http://openapi.mindgame-learning.example/";
    // 拼接Http地址
    public static string HttpBaseUrl { get; set; }

    // 获取初始化消息
    public const string GET_INITIALISE = HTTP_URL + "Initialize/GetInitialize";
    // 更新初始化数据
    public const string UPDATE_INITIALISE = HTTP_URL + "Initialize/InsertInitialize";

    // 用户注册
    public const string USER_REGISTER = HTTP_URL + "User/Register";

    // 用户登录
    public const string USER_LOGIN = HTTP_URL + "User/Login";

	//动态码登录
	public const string USER_CODE_LOGIN = HTTP_URL + "Account/CodeLogin";

    // 获取验证密码
    public const string USER_GET_PASSWORD = HTTP_URL + "User/GetPassword";

    //修改神密码
    public const string USER_CHANGECE_PASSWORD = HTTP_URL + "User/ChangePassword";

    // 用户实名认证
    public const string USER_AUTHENTICATION = HTTP_URL + "User/AuthenticationUser";

    // 删除用户
    public const string USER_DELETE = HTTP_URL + "User/DeleteUser";

    /// 获取所有省市区
    public const string USER_GET_DISTRICT = HTTP_URL + "Common/GetDistrict";

    // 请求手机验证码
    public const string USER_MOBILE_CODE = HTTP_URL + "Common/MobileCode";

    // 获取书本目录
    public const string GET_BOOKNODE_JSONDATA = HTTP_URL + "Book/GetBookKnowledge";

    // 获取个人资料
    public const string GET_USER_INFO = HTTP_URL + "User/GetUserInfo";

    // 更新体验状态
    public const string UPDATE_FREE_STATE = HTTP_URL + "User/SetUserFreeOut";

    // 签到
    public const string USER_SIGNIN = HTTP_URL + "User/SignIn";
    // 获取签到
    public const string USER_GET_SIGNDAY = HTTP_URL + "User/GetSignDay";
    // 请求年级
    public const string USER_GET_GRADE = HTTP_URL + "Common/GetGradeAll";

   // 获取首页推荐内容
    public const string GET_HOME_BOOK_LIST = HTTP_URL + "Book/GetHomeBookList";
    // 获取热门知识点
    public const string GET_HOT_BOOK_NODE= HTTP_URL + "Book/HotBookNode";
    // 获取广告
    public const string GET_AD_GROUP = HTTP_URL + "Ad/GetAdPic";

    // 搜索内容
    public const string GET_SEARCH_LIST = HTTP_URL + "Book/SearchBookNode";

    // 添加购物车
    public const string SHOP_ADDCART = HTTP_URL + "Shopping/AddCart";
    // 获取购物车列表
    public const string SHOP_CARTLIST = HTTP_URL + "Shopping/CartList";
    // 删除购物车
    public const string SHOP_DELETE_CART = HTTP_URL + "Shopping/DeleteCart";
    // 提交订单
    public const string SHOP_SUBMITORDER = HTTP_URL + "Shopping/SubmitOrder";
    // 获取支付
    public const string SHOP_PATMENT = HTTP_URL + "Shopping/Payment";
    // 获取支付结果
    public const string SHOP_PATMENT_RESULT = HTTP_URL + "Shopping/PaymentResult";
    // 获取订单详情
    public const string GET_PATMENT_ORDER_DETAIL = HTTP_URL + "/Order/GetOrderById";
    // 购买课本
    public const string SHOP_BUY_BOOK = HTTP_URL + "Shopping/BuyBook";
    // 苹果充值
    public const string APPLE_PAY_PREHEAR = HTTP_URL + "Shopping/ApplePayPreheat";
    /// <summary>
    /// Apple in-app purchase actions on the same Shopping controller as ApplePayPreheat above and
    /// the coin-recharge actions below.
    /// </summary>
    public const string APPLE_PAY_SUCCESS = HTTP_URL + "Shopping/ApplePaySuccess";
    /// <summary>
    /// A separate action from ApplePaySuccess, built on the same HTTP_URL prefix.
    /// </summary>
    public const string APPLE_PAY_AGAIN = HTTP_URL + "Shopping/ApplePayAgain";
    // 返回苹果充值信息
    public const string APPLE_PAY_COINS = HTTP_URL + "Shopping/RechargeUserCoins";
    // 苹果充值成功
    public const string APPLE_RECHARGE_SUCCESS = HTTP_URL + "Shopping/AppleRechargeSuccess";

    // 获取书籍信息
    public const string GET_BOOK_INFOMATION = HTTP_URL + "Book/GetBookDetail"; 

    // 获取类别列表
    public const string GET_CATEGORY_LIST= HTTP_URL + "Book/GetCategoryList";

    // 获取教材版本
    public const string GET_BOOK_MODEL = HTTP_URL + "Common/GetBookSemester";

    // 查询已购书
    public const string GET_QUERY_BOOK_MODEL = HTTP_URL + "Book/GetBookList";

    // 开始上线
    public const string GET_START_ONLINE = HTTP_URL + "User/StartOnline";

    // 下线3
    public const string GET_END_ONLINE = HTTP_URL + "User/EndOnline";

    // 修改（移除用户的实名认证信息）实名认证
    public const string USER_FIX_AUTHENTICATIONUSER = HTTP_URL + "User/Authentication";
    public const string DeleteUser = "http://192.168.10.39:4567/User/DeleteUser";

    // 地区
    public const string GET_REGION = HTTP_URL + "District/GetDistrict";

    // 修改用户类型
    public const string CHANGE_USERTYPE = HTTP_URL + "User/UpdateUserType";

	//绑定手机号
	public const string BINDING_PHONE = HTTP_URL + "User/BindingPhone";

	//订单相关
	/// 获取全部订单
	public const string GET_ALL_ORDERs = HTTP_URL + "Order/GetOrders";
	// 订单详情
	public const string ORDER_DETAIL = HTTP_URL + "Order/GetOrderDetail";
	// 订单删除
	public const string ORDER_DELETE = HTTP_URL + "Order/DeleteOrders";

	//体验卡相关
	// 查看我的卡
	public const string MYCARD = HTTP_URL + "DiscountsCard/GetCard";
	// 使用卡
	public const string USECARD = HTTP_URL + "DiscountsCard/UseCard";
	// 查看详情
	public const string CARDDETIAL = HTTP_URL + "DiscountsCard/GetHavingBook";

	// 激活码登录
	public const string ACTIVATE_LOGIN = HTTP_URL + "Account/ActivateLogin"; 

	// 激活码已拥有
	public const string ACTIVATECODE_GET = HTTP_URL + "Account/GetActivateCode"; 

	/// <summary>
	/// Book-node question endpoints on the Book controller; both use HTTP_URL, unlike the
	/// knowledge-data pair declared below.
	/// </summary>
	public const string GET_GET_SUBJECTS = HTTP_URL + "Book/GetBookNodeSubjects";
	public const string GET_ANSWER_SUBJECTS = HTTP_URL + "Book/AnswerSubjects";

    /// <summary>
    /// 获取知识内容数据
    /// </summary>
    public const string GET_BOOKNODE_KNOWLEDGEDATA = "http://api.mindgame-learning.example/" + "BookNode/GetJsonData";

    /// <summary>
    /// 获取必备知识/动作目录
    /// </summary>
    public const string GET_BOOKDIR_GETBOOKDIR = "http://api.mindgame-learning.example/" + "BookDir/GetBookDir";

    /// <summary>
    /// 开始阅读书本
    /// </summary>
    public const string START_READ_BOOK = HTTP_URL + "Book/StartReadBook";

    /// <summary>
    /// 结束阅读书本
    /// </summary>
    public const string END_READ_BOOK = HTTP_URL + "Book/EndReadBook";

    /// <summary>
    /// 开始记录
    /// </summary>
    public const string START_RECORD = HTTP_URL + "ViewRecord/StartRecord";

    /// <summary>
    /// 结束记录
    /// </summary>
    public const string END_RECORD = HTTP_URL + "ViewRecord/EndRecord";

    /// <summary>
    /// 保存游戏状态
    /// </summary>
    public const string SAVE_GAME_STATUS = HTTP_URL + "Game/SaveGameStatus";

    /// <summary>
    /// 获取我的游戏进度列表
    /// </summary>
    public const string GET_GAME_RANKS = HTTP_URL +  "Game/GetGameRanks";

    /// <summary>
    /// 通用上传图片
    /// </summary>
    public const string COMMON_UPLOAD = HTTP_URL + "Common/Upload";

    /// <summary>
    /// 合并图片
    /// </summary>
    public const string COMMON_MERGE = HTTP_URL + "Common/Merge";
}
