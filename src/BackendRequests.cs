/*
 * Sends named server events through GameSparks and hands each result back to the caller. Each
 * public static wrapper packs its arguments into a fresh string-keyed dictionary and passes it,
 * with one event key constant, to GenericRequest. GenericRequest can open the loading popup, turn
 * each value into a LogEventRequest attribute according to its runtime type, and send the request.
 * When the response arrives it parses the JSON with MiniJSON and calls the callback with a success
 * flag and the payload. The only shared state is LoadingPopupBehaviour.Instance: it is shown
 * before sending and hidden only on the path where a callback was supplied.
 */
using System;
using System.Collections.Generic;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using MiniJSON;
using UnityEngine;

/// <summary>
/// 在该类添加后端请求，并使用GenericRequest方法进行发送。
/// </summary>
public class BackendRequests {
    #region 变量定义
    /// <summary>
    /// The string value of each constant, not its name, is what GenericRequest passes to
    /// SetEventKey, so it must match the server event name character for character. Several names
    /// and keys differ: UPGRADE_CARD sends "evolutioncard" and RECOVER sends "hospitalcardplayer".
    /// </summary>
    private const string RESPOND_FRIEND = "acceptfriend";
    private const string USE_EQUIPMENT = "addequipment";
    private const string ADD_FACEBOOK_FRIENDS = "addfacebookfriends";
    private const string INVITE_FRIEND = "addfriend";
    private const string BUY_TRAINING = "addtraining";
    private const string APPEAL = "appealcardplayer";
    private const string BUY_ITEM = "buyitem";
    private const string BUY_SHOP_ITEM = "buyshopitem";
    private const string SEND_PLAYER_TEAM = "changealbumplayers";
    private const string SEND_TEAM_PLAYERS = "changeteamplayers";
    private const string CONSUME_REWARD = "consumereward";
    private const string COUNT_UNREAD_NOTIFICATIONS = "countunreadnotifications";
    private const string DELETE_ALL_FRIENDS_NOTIFICATIONS = "deleteallfriendsnotifications";
    private const string DELETE_ALL_MY_NOTIFICATIONS = "deleteallmynotifications";
    private const string DELETE_FRIEND = "deletefriend";
    private const string DELETE_FRIEND_NOTIFICATION = "deletefriendnotification";
    private const string DELETE_MY_NOTIFICATION = "deletemynotification";
    private const string USE_ENERGY_DRINK = "energydrinkforcondition";
    private const string ENROLL_IN_CUP = "enrollcup";
    private const string UPGRADE_CARD = "evolutioncard";
    private const string GET_ACHIEVEMENTS = "getachievements";
    private const string GET_PLAYER_DECK = "getalbum";
    private const string GET_ALERTS = "getalerts";
    private const string GET_CARD_PROGRESS_INFO = "getcardcreditsmaster";
    private const string GET_CUP_INFO = "getcupclassification";
    private const string GET_ENVELOPES = "getenvelopes";
    private const string GET_EQUIPMENTS = "getequipments";
    private const string GET_FIDELIZATION = "getfidalization";
    private const string GET_FRIENDS = "getfriends";
    /// <summary>
    /// Several keys end in an extra x: this one, getmynotificationsx, getnotificationsx,
    /// getrankingclassificationsx and getteamplayersx. The read and delete keys for the same
    /// notifications do not, so copy the literal exactly when adding a related call.
    /// </summary>
    private const string GET_FRIENDS_NOTIFICATIONS = "getfriendsnotificationsx";
    private const string GET_FRIENDS_START = "getfriendsstart";
    private const string GET_LINEUP = "getlineup";
    private const string USER_ME_REQUEST = "getme";
    private const string GET_MY_NOTIFICATIONS = "getmynotificationsx";
    private const string GET_RANKING_START = "getmyrankinginfo";
    private const string GET_NEWS = "getnews";
    private const string GET_GENERIC_NOTIFICATIONS = "getnotificationsx";
    private const string GET_QUESTS = "getquest";
    private const string GET_RANKING = "getrankingclassificationsx";
    private const string GET_RANKING_PRIZES = "getrankingprizes";
    private const string GET_REWARDS = "getrewards";
    private const string GET_RIVALS = "getrival";
    private const string GET_SHOP_ITEMS = "getshopitems";
    private const string GET_TEAM_REQUEST = "getteamplayersx";
    private const string GET_TRAININGS = "gettrainings";
    private const string USER_REQUEST = "getuser";
    private const string GET_VIDEO_REWARD = "getvideoreward";
    private const string RECOVER = "hospitalcardplayer";
    private const string MATCH_STORY = "matchlegends";
    /// <summary>
    /// The ranking, friend and cup match wrappers all share MATCH_RANKING; the attributes they
    /// send, not the key, tell those modes apart.
    /// </summary>
    private const string MATCH_RANKING = "matchranking";
    private const string GET_CUP_NEXT_MATCH = "nextmatchcup";
    private const string OPEN_PACKET = "openenvelope";
    private const string PRE_BUY_SHOP_ITEM = "prepurchase";
    private const string GET_QUEST_REWARD = "questreward";
    private const string SET_READ_ALL_FRIENDS_NOTIFICATIONS = "readallfriendsnotifications";
    private const string SET_READ_ALL_MY_NOTIFICATIONS = "readallmynotifications";
    private const string SET_READ_ALL_GENERIC_NOTIFICATIONS = "readallnotifications";
    private const string SET_READ_FRIEND_NOTIFICATION = "readfriendnotification";
    private const string SET_READ_MY_NOTIFICATION = "readmynotification";
    private const string SET_READ_GENERIC_NOTIFICATION = "readnotification";
    private const string RESET_PASSWORD = "resetpassword";
    private const string RESET_TRAINING = "resettraining";
    private const string SEARCH_USER = "searchuser";
    private const string SET_TEAM_INFO = "setcrest";
    private const string SET_EMAIL = "setemail";
    /// <summary>
    /// The key and the attribute name used by SetLanguage are both spelled "languaje" as they
    /// stand; changing either changes what the server receives.
    /// </summary>
    private const string SET_LANGUAGE = "setlanguaje";
    private const string SET_STORY_PROGRESS = "setlegends";
    private const string SET_TACTIC = "settactic";
    private const string UPDATE_TUTORIAL = "settutorial";
    private const string SET_USER_APP_VERSION = "setuserappversion";
    private const string GET_STORY_STATUS = "statuslegends";
    private const string USE_SCOUT = "usescout";
    #endregion

    #region 公共方法
    #region 请求
    /// <summary>
    /// 获取另一个玩家的数据，id是另一个玩家的ID
    /// </summary>
    public static void UserRequest(string id, Action<bool, object> onDone, bool showLoading = true,
        bool longLoading = false) {
        // The id goes out as a string attribute under "user", or as 0 if it is null.
        var parameters = new Dictionary<string, object>();
        parameters.Add("user", id);
        // Passes the caller's showLoading and longLoading through, so this is the only wrapper
        // where the caller decides whether and how the popup appears.
        GenericRequest(USER_REQUEST, parameters, onDone, showLoading, longLoading);
    }

    /// <summary>
    /// 取得本用户的数据
    /// </summary>
    public static void UserMeRequest(Action<bool, object> onDone) {
        // showLoading is false, so no popup opens; the callback still runs on both success and
        // error.
        GenericRequest(USER_ME_REQUEST, null, onDone, false);
    }

    /// <summary>
    /// 取得当前球队的所有信息
    /// </summary>
    public static void GetTeamRequest(Action<bool, object> onDone) {
        // Sends only the event key with no attributes and opens no popup.
        GenericRequest(GET_TEAM_REQUEST, null, onDone, false);
    }

    /// <summary>
    /// 发送球队的最新状态到服务器
    /// </summary>
    public static void SendTeamPlayers(Dictionary<string, object> players, string formation, Dictionary<string, object> state, 
        bool isPreGame, Action<bool, object> onDone) {
        // players and state reach the server as nested objects only when their runtime type is
        // exactly Dictionary<string, object>; formation is sent as a plain string.
        var parameters = new Dictionary<string, object>();
        parameters.Add("players", players);
        parameters.Add("formation", formation);
        parameters.Add("state", state);
        // The isPreGame flag is sent under the key "reduced" and, being a bool, arrives as 1 or 0.
        parameters.Add("reduced", isPreGame);
        GenericRequest(SEND_TEAM_PLAYERS, parameters, onDone);
    }

    /// <summary>
    /// 取得当前好友列表
    /// </summary>
    public static void GetFriends(Action<bool, object> onDone) {
        GenericRequest(GET_FRIENDS, null, onDone, false);
    }

    /// <summary>
    /// 取得当前好友列表
    /// </summary>
    public static void GetFriendsStart(Action<bool, object> onDone) {
        // GetFriendsStart and GetFriends differ only in event key; both send no attributes and
        // open no popup.
        GenericRequest(GET_FRIENDS_START, null, onDone, false);
    }

    /// <summary>
    /// 获得搜索用户结果
    /// </summary>
    public static void SearchUser(string userName, int page, Action<bool, object> onDone) {
        // page travels as an int attribute; this wrapper opens the popup because it keeps the
        // default showLoading of true.
        var parameters = new Dictionary<string, object>();
        parameters.Add("name", userName);
        parameters.Add("page", page);
        GenericRequest(SEARCH_USER, parameters, onDone);
    }

    /// <summary>
    /// 获得本玩家的所有卡片
    /// </summary>
    public static void GetPlayerDeck(Action<bool, object> onDone) {
        GenericRequest(GET_PLAYER_DECK, null, onDone, false);
    }

    /// <summary>
    /// 保存一次队员换上换下操作
    /// </summary>
    public static void SendPlayerTeam(Dictionary<string, object> playersChange, List<string> playersOut,
        Action<bool, object> onDone) {
        var parameters = new Dictionary<string, object>();
        // playersChange becomes a nested object and playersOut a string list; an empty list is
        // still sent as a list attribute, while a null one is sent as 0.
        parameters.Add("playersChanges", playersChange);
        parameters.Add("playersOut", playersOut);
        GenericRequest(SEND_PLAYER_TEAM, parameters, onDone);
    }

    /// <summary>
    /// 获得一页玩家的通知
    /// </summary>
    public static void GetMyNotifications(int page, Action<bool, object> onDone) {
        // Opens no popup; page is sent as an int.
        var parameters = new Dictionary<string, object>();
        parameters.Add("page", page);
        GenericRequest(GET_MY_NOTIFICATIONS, parameters, onDone, false);
    }

    /// <summary>
    /// 将Id对应的通知标记为已读
    /// </summary>
    public static void SetReadMyNotification(string notificationId, Action<bool, object> onDone) {
        // The same "idNotification" key is used for personal, friend and generic notifications and
        // by RespondFriend; only the event key differs between these calls.
        var parameters = new Dictionary<string, object>();
        parameters.Add("idNotification", notificationId);
        GenericRequest(SET_READ_MY_NOTIFICATION, parameters, onDone, false);
    }

    /// <summary>
    /// 将当前用户所有通知设为已读
    /// </summary>
    public static void SetReadAllMyNotifications(Action<bool, object> onDone) {
        // Unlike the single-notification read calls, which pass false, the read-all and delete
        // calls keep the default showLoading of true and so open the popup.
        GenericRequest(SET_READ_ALL_MY_NOTIFICATIONS, null, onDone);
    }

    /// <summary>
    /// 删除单个通知
    /// </summary>
    public static void DeleteMyNotification(string notificationId, Action<bool, object> onDone) {
        // Deleting one notification sends the id under the same key as marking it read, but opens
        // the popup.
        var parameters = new Dictionary<string, object>();
        parameters.Add("idNotification", notificationId);
        GenericRequest(DELETE_MY_NOTIFICATION, parameters, onDone);
    }

    /// <summary>
    /// 删除当前用户所有个人通知
    /// </summary>
    public static void DeleteAllMyNotifications(Action<bool, object> onDone) {
        GenericRequest(DELETE_ALL_MY_NOTIFICATIONS, null, onDone);
    }

    /// <summary>
    /// 获得一页朋友通知，page为页数
    /// </summary>
    public static void GetFriendsNotifications(int page, Action<bool, object> onDone) {
        // Same paging form as GetMyNotifications: one int page attribute and no popup.
        var parameters = new Dictionary<string, object>();
        parameters.Add("page", page);
        GenericRequest(GET_FRIENDS_NOTIFICATIONS, parameters, onDone, false);
    }

    /// <summary>
    /// 将Id对应的朋友通知标记为已读
    /// </summary>
    public static void SetReadFriendNotification(string notificationId, Action<bool, object> onDone) {
        var parameters = new Dictionary<string, object>();
        parameters.Add("idNotification", notificationId);
        GenericRequest(SET_READ_FRIEND_NOTIFICATION, parameters, onDone, false);
    }

    /// <summary>
    /// 将当前用户所有朋友通知设为已读
    /// </summary>
    public static void SetReadAllFriendNotifications(Action<bool, object> onDone) {
        // Sends no attributes; the event key alone selects which notifications are marked read.
        GenericRequest(SET_READ_ALL_FRIENDS_NOTIFICATIONS, null, onDone);
    }

    /// <summary>
    /// 删除单个朋友通知
    /// </summary>
    public static void DeleteFriendNotification(string notificationId, Action<bool, object> onDone) {
        var parameters = new Dictionary<string, object>();
        parameters.Add("idNotification", notificationId);
        GenericRequest(DELETE_FRIEND_NOTIFICATION, parameters, onDone);
    }

    /// <summary>
    /// 删除当前用户所有朋友通知
    /// </summary>
    public static void DeleteAllFriendNotifications(Action<bool, object> onDone) {
        GenericRequest(DELETE_ALL_FRIENDS_NOTIFICATIONS, null, onDone);
    }

    /// <summary>
    /// 获取玩家的普通通知列表
    /// </summary>
    public static void GetGenericNotifications(int page, Action<bool, object> onDone) {
        // Generic notifications page the same way as personal and friend ones, with page as an int
        // and no popup.
        var parameters = new Dictionary<string, object>();
        parameters.Add("page", page);
        GenericRequest(GET_GENERIC_NOTIFICATIONS, parameters, onDone, false);
    }

    /// <summary>
    /// 将指定id的玩家普通通知设置为已读
    /// </summary>
    public static void SetReadGenericNotification(string notificationId, Action<bool, object> onDone) {
        var parameters = new Dictionary<string, object>();
        parameters.Add("idNotification", notificationId);
        GenericRequest(SET_READ_GENERIC_NOTIFICATION, parameters, onDone, false);
    }

    /// <summary>
    /// 将玩家所有普通通知设置为已读
    /// </summary>
    public static void SetReadAllGenericNotifications(Action<bool, object> onDone) {
        GenericRequest(SET_READ_ALL_GENERIC_NOTIFICATIONS, null, onDone);
    }

    /// <summary>
    /// 设置当前玩家的战术
    /// </summary>
    public static void SetTactic(int tacticId, Action<bool, object> onDone) {
        // tacticId is sent as an int attribute.
        var parameters = new Dictionary<string, object>();
        parameters.Add("tacticId", tacticId);
        GenericRequest(SET_TACTIC, parameters, onDone);
    }

    /// <summary>
    /// 获得排名榜信息
    /// </summary>
    public static void GetRanking(Action<bool, object> onDone) {
        // GetRanking opens the popup by default, whereas GetUserRankingInfo below passes false and
        // does not.
        GenericRequest(GET_RANKING, null, onDone);
    }

    /// <summary>
    /// 获得用户的当前排名信息
    /// </summary>
    public static void GetUserRankingInfo(Action<bool, object> onDone) {
        GenericRequest(GET_RANKING_START, null, onDone, false);
    }

    /// <summary>
    /// 排位赛请求游戏
    /// </summary>
    public static void PlayMatchRanking(string opponentId, bool ticketBought, bool useFieldAssistant, bool isVideoReward, 
        Action<bool, object> onDone) {
        // ticketBought is sent as paycredits (1 or 0) and opponentId as rival; the flags
        // useFieldAssistant and isVideoReward also become 1 or 0.
        var parameters = new Dictionary<string, object>();
        parameters.Add("paycredits", ticketBought);
        parameters.Add("rival", opponentId);
        parameters.Add("useFieldAssistant", useFieldAssistant);
        parameters.Add("isVideoReward", isVideoReward);
        // The null entries are added rather than left out, so every match request carries all
        // seven attributes; here friend, idCupMatch and cup each arrive as 0.
        parameters.Add("friend", null);
        parameters.Add("idCupMatch", null);
        parameters.Add("cup", null);
        GenericRequest(MATCH_RANKING, parameters, onDone);
    }

    /// <summary>
    /// 好友赛请求游戏
    /// </summary>
    public static void PlayMatchFriend(string opponentId, bool useFieldAssistant, bool isVideoReward, 
        Action<bool, object> onDone) {
        // For a friend match paycredits goes as 0 and friend as 1. With opponentId "abc" the
        // server gets rival "abc", paycredits 0, friend 1, idCupMatch 0 and cup 0, plus the two
        // flags.
        var parameters = new Dictionary<string, object>();
        parameters.Add("paycredits", null);
        parameters.Add("rival", opponentId);
        parameters.Add("useFieldAssistant", useFieldAssistant);
        parameters.Add("isVideoReward", isVideoReward);
        parameters.Add("friend", true);
        parameters.Add("idCupMatch", null);
        parameters.Add("cup", null);
        GenericRequest(MATCH_RANKING, parameters, onDone);
    }

    /// <summary>
    /// 杯赛请求游戏
    /// </summary>
    public static void PlayMatchSuperCup(string matchId, bool ticketBought, bool useFieldAssistant, bool isVideoReward, 
        Action<bool, object> onDone) {
        // For a cup match rival is null and is sent as 0, the match id travels as idCupMatch, and
        // cup is 1.
        var parameters = new Dictionary<string, object>();
        parameters.Add("paycredits", ticketBought);
        parameters.Add("rival", null);
        parameters.Add("useFieldAssistant", useFieldAssistant);
        parameters.Add("isVideoReward", isVideoReward);
        parameters.Add("friend", null);
        parameters.Add("idCupMatch", matchId);
        parameters.Add("cup", true);
        GenericRequest(MATCH_RANKING, parameters, onDone);
    }

    /// <summary>
    /// 使用功能饮料
    /// </summary>
    public static void UseEnergyDrink(string playerId, Action<bool, object> onDone) {
        // playerId is sent under "idPlayer".
        var parameters = new Dictionary<string, object>();
        parameters.Add("idPlayer", playerId);
        GenericRequest(USE_ENERGY_DRINK, parameters, onDone);
    }

    /// <summary>
    /// 记录消费训练强化
    /// </summary>
    public static void SetTrainings(int recuperationValue, int progressionValue, int definitionValue,
        int physicalValue, Action<bool, object> onDone) {
        // Parameter names do not match the keys: recuperationValue goes out as "defense" and
        // definitionValue as "attack". progressionValue and physicalValue map to "progression" and
        // "physic". All four are ints.
        var parameters = new Dictionary<string, object>();
        parameters.Add("defense", recuperationValue);
        parameters.Add("progression", progressionValue);
        parameters.Add("attack", definitionValue);
        parameters.Add("physic", physicalValue);
        GenericRequest(BUY_TRAINING, parameters, onDone);
    }

    /// <summary>
    /// 重置当前用户的强化
    /// </summary>
    public static void ResetTrainings(Action<bool, object> onDone) {
        // Sends only the event key and opens the popup.
        GenericRequest(RESET_TRAINING, null, onDone);
    }

    /// <summary>
    /// 获得传奇赛状态
    /// </summary>
    public static void GetStoryStatus(Action<bool, object> onDone) {
        // GetStoryStatus and GetStoryStatusStart send the identical request with no popup; they
        // differ only in name.
        GenericRequest(GET_STORY_STATUS, null, onDone, false);
    }

    /// <summary>
    /// 获得传奇赛状态,Start
    /// </summary>
    public static void GetStoryStatusStart(Action<bool, object> onDone) {
        GenericRequest(GET_STORY_STATUS, null, onDone, false);
    }

    /// <summary>
    /// 传奇赛请求游戏
    /// </summary>
    public static void PlayMatchStory(int tactic, bool ticketBought, bool useFieldAssistant, bool isVideoReward, 
        Action<bool, object> onDone) {
        // Unlike the other match wrappers, this one uses MATCH_STORY. It sends a tactic int and no
        // rival, friend, idCupMatch or cup attributes.
        var parameters = new Dictionary<string, object>();
        parameters.Add("paycredits", ticketBought);
        parameters.Add("tactic", tactic);
        parameters.Add("useFieldAssistant", useFieldAssistant);
        parameters.Add("isVideoReward", isVideoReward);
        GenericRequest(MATCH_STORY, parameters, onDone);
    }

    /// <summary>
    /// 获得当前用户的商品目录
    /// </summary>
    public static void GetShopItems(Action<bool, object> onDone) {
        GenericRequest(GET_SHOP_ITEMS, null, onDone, false);
    }

    /// <summary>
    /// 预购商品
    /// </summary>
    public static void PreBuyShopItem(string itemId, Action<bool, object> onDone) {
        // itemId travels under "idShopItem", the same key used by BuyShopItem and BuyItem.
        var parameters = new Dictionary<string, object>();
        parameters.Add("idShopItem", itemId);
        GenericRequest(PRE_BUY_SHOP_ITEM, parameters, onDone);
    }

    /// <summary>
    /// 购买商品
    /// </summary>
    public static void BuyShopItem(string preBuyId, string itemId, int storeType, string idStore, 
        string ticketStore, Action<bool, object> onDone) {
        // preBuyId goes out as idPrePurchase and storeType as an int; a null idStore or
        // ticketStore is sent as 0.
        var parameters = new Dictionary<string, object>();
        parameters.Add("idPrePurchase", preBuyId);
        parameters.Add("idShopItem", itemId);
        parameters.Add("storeType", storeType);
        parameters.Add("idStore", idStore);
        parameters.Add("ticketStore", ticketStore);
        GenericRequest(BUY_SHOP_ITEM, parameters, onDone);
    }

    /// <summary>
    /// 购买商品
    /// </summary>
    public static void BuyItem(string itemId, Action<bool, object> onDone) {
        // Sends only the item id, under the BUY_ITEM key rather than BUY_SHOP_ITEM.
        var parameters = new Dictionary<string, object>();
        parameters.Add("idShopItem", itemId);
        GenericRequest(BUY_ITEM, parameters, onDone);
    }

    /// <summary>
    /// 获得成就
    /// </summary>
    public static void GetAchievements(Action<bool, object> onDone) {
        GenericRequest(GET_ACHIEVEMENTS, null, onDone, false);
    }

    /// <summary>
    /// 使用消费品
    /// </summary>
    public static void UseEquipment(string playerId, string equipmentId, Action<bool, object> onDone) {
        // The playerId argument is sent under "idTradingCard", and equipmentId under
        // "idEquipment".
        var parameters = new Dictionary<string, object>();
        parameters.Add("idTradingCard", playerId);
        parameters.Add("idEquipment", equipmentId);
        GenericRequest(USE_EQUIPMENT, parameters, onDone);
    }

    /// <summary>
    /// 打开卡包
    /// </summary>
    public static void OpenPacket(int index, Action<bool, object> onDone) {
        // showLoading is passed by name here; the effect is the same as the positional false used
        // by the other silent calls.
        var parameters = new Dictionary<string, object>();
        parameters.Add("envelopeIndex", index);
        GenericRequest(OPEN_PACKET, parameters, onDone, showLoading: false);
    }

    /// <summary>
    /// 取得卡片升级需要的时间和费用
    /// </summary>
    public static void GetCardsProgressInfo(Action<bool, object> onDone) {
        GenericRequest(GET_CARD_PROGRESS_INFO, null, onDone, false);
    }

    /// <summary>
    /// 邀请朋友
    /// </summary>
    public static void InviteFriend(string idFriend, Action<bool, object> onDone) {
        // InviteFriend and DeleteFriend send the same "idFriend" attribute and differ only in
        // event key and result.
        var parameters = new Dictionary<string, object>();
        parameters.Add("idFriend", idFriend);
        GenericRequest(INVITE_FRIEND, parameters, onDone);
    }

    /// <summary>
    /// 删除朋友
    /// </summary>
    public static void DeleteFriend(string idFriend, Action<bool, object> onDone) {
        var parameters = new Dictionary<string, object>();
        parameters.Add("idFriend", idFriend);
        GenericRequest(DELETE_FRIEND, parameters, onDone);
    }

    /// <summary>
    /// 响应朋友请求
    /// </summary>
    public static void RespondFriend(string idNotification, bool accept, Action<bool, object> onDone) {
        // accept is a bool, so the server receives 1 for accept and 0 for reject, next to the
        // notification id.
        var parameters = new Dictionary<string, object>();
        parameters.Add("idNotification", idNotification);
        parameters.Add("accept", accept);
        GenericRequest(RESPOND_FRIEND, parameters, onDone);
    }

    /// <summary>
    /// 更新新手指导场景
    /// </summary>
    public static void UpdateTutorial(int index, Action<bool, object> onDone) {
        // index goes out under the key "scene" as an int, with no popup.
        var parameters = new Dictionary<string, object>();
        parameters.Add("scene", index);
        GenericRequest(UPDATE_TUTORIAL, parameters, onDone, false);
    }

    /// <summary>
    /// 使用申诉上诉
    /// </summary>
    public static void Appeal(string cardId, bool isVideoReward, Action<bool, object> onDone) {
        // Appeal and Recover send the same two attributes, idCard and isVideoReward (1 or 0), and
        // differ only in event key.
        var parameters = new Dictionary<string, object>();
        parameters.Add("idCard", cardId);
        parameters.Add("isVideoReward", isVideoReward);
        GenericRequest(APPEAL, parameters, onDone);
    }

    /// <summary>
    /// 使用恢复剂
    /// </summary>
    public static void Recover(string cardId, bool isVideoReward, Action<bool, object> onDone) {
        var parameters = new Dictionary<string, object>();
        parameters.Add("idCard", cardId);
        parameters.Add("isVideoReward", isVideoReward);
        GenericRequest(RECOVER, parameters, onDone);
    }

    /// <summary>
    /// 获得阵形
    /// </summary>
    public static void GetLineup(Action<bool, object> onDone) {
        // The only wrapper that hardcodes longLoading to true, so the popup opens in its long-wait
        // form.
        GenericRequest(GET_LINEUP, null, onDone, true, true);
    }

    /// <summary>
    /// 获得奖励通知
    /// </summary>
    public static void GetRewardsNotifications(Action<bool, object> onDone) {
        GenericRequest(GET_REWARDS, null, onDone, false);
    }

    /// <summary>
    /// 消费奖励
    /// </summary>
    public static void ConsumeRewarsdNotification(string _id, Action<bool, object> onDone) {
        // The id is sent under "idReward".
        var parameters = new Dictionary<string, object>();
        parameters.Add("idReward", _id);
        GenericRequest(CONSUME_REWARD, parameters, onDone);
    }

    /// <summary>
    /// 添加Facebook朋友
    /// </summary>
    public static void AddFacebookFriends(List<string> friends) {
        // No callback is given and showLoading is false, so no popup opens and nothing receives
        // the parsed response. This matches GenericRequest, which hides the popup only when a
        // callback exists.
        var parameters = new Dictionary<string, object>();
        parameters.Add("friendList", friends);
        GenericRequest(ADD_FACEBOOK_FRIENDS, parameters, null, false);
    }

    /// <summary>
    /// 获取卡包配置信息
    /// </summary>
    public static void GetPackets(Action<bool, object> onDone) {
        GenericRequest(GET_ENVELOPES, null, onDone, false);
    }

    /// <summary>
    /// 获得当前训练
    /// </summary>
    public static void GetTrainings(Action<bool, object> onDone) {
        GenericRequest(GET_TRAININGS, null, onDone, false);
    }

    /// <summary>
    /// 获得当前玩家选手牌
    /// </summary>
    public static void GetPlayers(Action<bool, object> onDone) {
        // Uses the same key as GetPlayerDeck, but keeps the default showLoading of true and so
        // opens the popup.
        GenericRequest(GET_PLAYER_DECK, null, onDone);
    }

    /// <summary>
    /// 获得消费品
    /// </summary>
    public static void GetEquipments(Action<bool, object> onDone) {
        GenericRequest(GET_EQUIPMENTS, null, onDone, false);
    }

    /// <summary>
    /// 获取未阅读的通知数量
    /// </summary>
    public static void CountUnreadNotifications(Action<bool, object> onDone) {
        // Sends only the event key; the count comes back inside the callback's dictionary.
        GenericRequest(COUNT_UNREAD_NOTIFICATIONS, null, onDone, false);
    }

    /// <summary>
    /// 设置用户的版本号
    /// </summary>
    public static void SetUserAppVersion(string appVersion, Action<bool, object> onDone) {
        // The version string is sent as "appVersion" with no popup.
        var parameters = new Dictionary<string, object>();
        parameters.Add("appVersion", appVersion);
        GenericRequest(SET_USER_APP_VERSION, parameters, onDone, false);
    }

    /// <summary>
    /// 使用球探
    /// </summary>
    public static void UseScout(bool isVideoReward, Action<bool, object> onDone) {
        // isVideoReward is sent as 1 or 0.
        var parameters = new Dictionary<string, object>();
        parameters.Add("isVideoReward", isVideoReward);
        GenericRequest(USE_SCOUT, parameters, onDone, false);
    }

    /// <summary>
    /// 获得视频奖励
    /// </summary>
    public static void GetVideoReward(int type, int quantity, int envelopeType = -1, string envelopeId = null, 
        Action<bool, object> onDone = null) {
        // With the defaults, envelopeType is sent as the int -1 and envelopeId, being null, as 0;
        // type and quantity are plain ints.
        var parameters = new Dictionary<string, object>();
        parameters.Add("type", type);
        parameters.Add("quantity", quantity);
        parameters.Add("envelopeType", envelopeType);
        parameters.Add("envelopeId", envelopeId);
        GenericRequest(GET_VIDEO_REWARD, parameters, onDone, false);
    }

    /// <summary>
    /// 获得提醒信息
    /// </summary>
    public static void GetAlerts(Action<bool, object> onDone) {
        GenericRequest(GET_ALERTS, null, onDone, false);
    }

    /// <summary>
    /// 设置语言
    /// </summary>
    public static void SetLanguage(string language, Action<bool, object> onDone) {
        var parameters = new Dictionary<string, object>();
        parameters.Add("languaje", language);
        GenericRequest(SET_LANGUAGE, parameters, onDone, false);
    }

    /// <summary>
    /// Sends the password recovery to the account's email.
    /// </summary>
    public static void ResetPassword(string email, Action<bool, object> onDone) {
        // Only the email string is sent; the outcome reaches onDone like any other request.
        var parameters = new Dictionary<string, object>();
        parameters.Add("email", email);
        GenericRequest(RESET_PASSWORD, parameters, onDone, false);
    }

    /// <summary>
    /// 设置邮箱
    /// </summary>
    public static void SetEmail(string email, Action<bool, object> onDone) {
        var parameters = new Dictionary<string, object>();
        parameters.Add("email", email);
        GenericRequest(SET_EMAIL, parameters, onDone, false);
    }

    /// <summary>
    /// 获得系统新闻
    /// </summary>
    public static void GetSystemNews(Action<bool, object> onDone) {
        GenericRequest(GET_NEWS, null, onDone, false);
    }

    /// <summary>
    /// 获得此用户的忠诚度奖励信息
    /// </summary>
    public static void GetFidelization(Action<bool, object> onDone) {
        GenericRequest(GET_FIDELIZATION, null, onDone, false);
    }

    /// <summary>
    /// 获得玩家各个排名区段的奖励
    /// </summary>
    public static void GetRankingPrizes(Action<bool, object> onDone) {
        GenericRequest(GET_RANKING_PRIZES, null, onDone, false);
    }

    /// <summary>
    /// 获得对手信息
    /// </summary>
    public static void GetRivals(Action<bool, object> onDone) {
        GenericRequest(GET_RIVALS, null, onDone, false);
    }

    /// <summary>
    /// 设置球队信息
    /// </summary>
    public static void SetTeamInfo(Dictionary<string, object> crestInfo, Dictionary<string, object> jerseyInfo, 
        string teamName, Action<bool, object> onDone) {
        // crestInfo and jerseyInfo go out as nested objects under "crest" and "jersey"; a null one
        // is sent as 0 instead.
        var parameters = new Dictionary<string, object>();
        parameters.Add("crest", crestInfo);
        parameters.Add("jersey", jerseyInfo);
        parameters.Add("teamName", teamName);
        GenericRequest(SET_TEAM_INFO, parameters, onDone, false);
    }

    /// <summary>
    /// 卡片升级功能
    /// </summary>
    public static void UpgradeCard(string idCard, int tokens, bool inLineUp, Action<bool, object> onDone) {
        // tokens is sent as an int and inLineUp as 1 or 0.
        var parameters = new Dictionary<string, object>();
        parameters.Add("idCard", idCard);
        parameters.Add("tokens", tokens);
        parameters.Add("inLineUp", inLineUp);
        GenericRequest(UPGRADE_CARD, parameters, onDone, false);
    }

    /// <summary>
    /// 设置传奇赛进度及是否重置
    /// </summary>
    public static void SetStoryProgress(bool reset, bool reward, Action<bool, object> onDone) {
        // Both flags go out as 1 or 0 under "reset" and "reward".
        var parameters = new Dictionary<string, object>();
        parameters.Add("reset", reset);
        parameters.Add("reward", reward);
        GenericRequest(SET_STORY_PROGRESS, parameters, onDone, false);
    }

    /// <summary>
    /// 获得玩家的任务信息
    /// </summary>
    public static void GetQuests(Action<bool, object> onDone) {
        GenericRequest(GET_QUESTS, null, onDone, false);
    }

    /// <summary>
    /// 领取任务奖励
    /// </summary>
    public static void GetQuestRewards(string questId, Action<bool, object> onDone) {
        // questId is sent under "idQuest".
        var parameters = new Dictionary<string, object>();
        parameters.Add("idQuest", questId);
        GenericRequest(GET_QUEST_REWARD, parameters, onDone, false);
    }

    /// <summary>
    /// 获得杯赛信息
    /// </summary>
    public static void GetCupInfo(Action<bool, object> onDone) {
        GenericRequest(GET_CUP_INFO, null, onDone, false);
    }
    
    /// <summary>
    /// 获得当前用户下一场杯赛比赛
    /// </summary>
    public static void GetCupNextMatch(Action<bool, object> onDone) {
        GenericRequest(GET_CUP_NEXT_MATCH, null, onDone, false);
    }
    
    /// <summary>
    /// 报名参加杯赛
    /// </summary>
    public static void EnrollInCup(Action<bool, object> onDone) {
        // Sends no attributes; the request consists of the event key alone.
        GenericRequest(ENROLL_IN_CUP, null, onDone, false);
    }
    #endregion
    #endregion

    #region 私有方法
    /// <summary>
    /// 发送请求的公共函数
    /// 向GameSparks发送请求并带一个回调函数，参数值的类型必须为如下之一，其他类型的值不会被发送。
    /// 值为null时发送0
    /// Dictionary
    /// List
    /// string
    /// bool
    /// int
    /// </summary>
    /// <param name="script"> 请求提交的脚本名字，即类型，如getuser, addfriend </param>
    /// <param name="parameters"> 请求的参数，为名字-值对, 如："user",你的Id </param>
    /// <param name="callback">数据获取后的回调函数，返回值为最后结果Json转化为Dictionary的结果 </param>
    /// <param name="showLoading"> 加载等待界面显示标志 </param>
    /// <param name="longLoading"> 加载时间长标志 </param>
    /// <param name="onLoadFinish"> 加载等待界面结束时的回调 </param>
    private static void GenericRequest(string script, Dictionary<string, object> parameters, 
        Action<bool, object> callback = null, bool showLoading = true, bool longLoading = false, 
        Action onLoadFinish = null) {
        // The popup opens before the request is built, so it covers the whole round trip; with
        // showLoading false this step is skipped.
        if (showLoading) {
            LoadingPopupBehaviour.Instance.Show(longLoading, onLoadFinish);
        }

        // The event key set next selects which server event runs; all other data travels as named
        // attributes on the same request.
        var request = new LogEventRequest();
        request.SetEventKey(script);
        // With null parameters the loop is skipped and only the key is sent, which is how every
        // no-argument wrapper works.
        if (parameters != null) {
            foreach (var kv in parameters) {
                var k = kv.Key;
                if (kv.Value != null) {
                    // Types are compared with == on GetType(), so only exact types match. A
                    // subclass of Dictionary<string, object>, a List<int>, a long or a float falls
                    // through every branch, and no attribute is added for that key.
                    var type = kv.Value.GetType();
                    if (type == typeof(Dictionary<string, object>)) {
                        // A nested dictionary is wrapped in GSRequestData so it is sent as an
                        // object attribute.
                        var data = new GSRequestData((kv.Value as Dictionary<string, object>));
                        request.SetEventAttribute(k, data);
                    } else if (type == typeof(List<string>)) {
                        var data = (List<string>)kv.Value;
                        request.SetEventAttribute(k, data);
                    } else if (type == typeof(string)) {
                        var data = (string)kv.Value;
                        request.SetEventAttribute(k, data);
                    } else if (type == typeof(bool)) {
                        var data = (bool)kv.Value;
                        // Bools go as ints, true as 1 and false as 0, so no attribute from this
                        // class reaches the server as a boolean.
                        request.SetEventAttribute(k, data ? 1 : 0);
                    } else if (type == typeof(int)) {
                        var data = (int)kv.Value;
                        request.SetEventAttribute(k, data);
                    }
                } else {
                    // The null fields of the match wrappers become 0 here; a null string such as
                    // envelopeId likewise arrives as 0, not as null.
                    request.SetEventAttribute(k, 0);
                }
            }
        }
        // The lambda runs when the response arrives, so the wrappers return before onDone is
        // called.
        request.Send(response => {
            // The whole response JSON is parsed and cast to a dictionary on every response, even
            // when no callback was given.
            var result = (Dictionary<string, object>)Json.Deserialize(response.JSONString);
            if (callback != null) {
                Dictionary<string, object> scriptData = null;
                // On success the callback gets only the scriptData object, or null if the response
                // has none. On error it gets the entire parsed response. For example,
                // {"scriptData":{...}} gives callback(true, inner dictionary), and an error gives
                // callback(false, whole dictionary).
                if (!response.HasErrors) {
                    if (result.ContainsKey("scriptData")) {
                        scriptData = (Dictionary<string, object>)result["scriptData"];
                    }
                } else {
                    scriptData = result;
                }
                // Hide runs before the callback, so the popup is closed by the time the caller
                // handles the result. It sits inside the callback check, so it runs even when
                // showLoading was false and never runs for a request without a callback.
                LoadingPopupBehaviour.Instance.Hide(false);
                // The first argument is true only when the response reports no errors.
                callback(!response.HasErrors, scriptData);
            }
        });
    }
    #endregion
}
