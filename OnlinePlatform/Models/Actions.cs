/*
 * Gives each lobby message an explicit hex code counting up from the 0x2000 base, keeps
 * acknowledgement at 0x9000, and lists requests whose sending waits for a reply.
 */
namespace OnlinePlatform.Models
{
   public enum ActionFlag
    {
	    AcLgBase = 0x2000,     
    	AcLgAuth=0x2001,     
        AcLgLogout =0x2002,    
        AcLgRegister= 0x2003, 
    	AcLgUserEnterNotify= 0x2004,  
    	AcLgUserLeaveNotify=0x2005,  
    	AcLgChatNotify=0x2006,  
    	AcLgBroadNotify=0x2007,  
    	AcLgKeepAlive=0x2008,  
    	AcLgFightStateNotify=0x2009,  
    	AcLgRoomUserNumNotify=0x200a,  
    	AcLgEnterRoom =0x200b,  
    	AcLgKickUserNotify =0x200c,
        AcLgAdminLimitIp = 0x200D,  
        AcLgAdminSetVIP = 0x200E,  //设置此人是否是vip  
        AcLgRequestUserList = 0x200F, //请求2号板的userlist
        AcLgAuthStartNotify = 0x2010, //通知2号板鉴权开关打开
        AcLgAuthEndNotify = 0x2011, //通知2号板鉴权开关关闭

        /// <summary>
        /// List codes continue straight after 0x2011; values 0x2014 through 0x201e stay unassigned,
        /// as do the gaps before friend groups and adverts.
        /// </summary>
        AcLgGameListNotify = 0x2012, 
        AcLgRoomListNotify = 0x2013, 
        
    	AcLgAddFriend =0x201f,
        AcLgDelFriend = 0x2020, 
        AcLgFriendLoginNotify=0x2021,
        AcLgFriendLogOutNotify=0x2022,
        AcLgGetFriendList=0x2023,
        AcLgFriendChat=0x2024,

        AcLgAddFriendGroup=0x2029,
        AcLgDelFriendGroup = 0x202a, 
        AcLgMoveFriendGroup=0x202b,

        AcLgFriendGroupListNotify=0x2033,
        AcLgFriendListNotify=0x2034,
        AcLgFriendListEndNotify=0x2035,

       AcLgAdNotify = 0x205b,//通知用户下发广告
       AcLgPing = 0x205c,
       AcLgPingAck = 0x205d,

       /// <summary>
       /// Lies outside the 0x20xx lobby range, so it never equals a lobby code.
       /// </summary>
       AcAck  = 0x9000  // 需要回复 

    }
   //发此包的时候 需要等待回复
   public enum NeedAckReqName
   {
       EnterRoom
   }
}
