/*
 * The action codes the request packets put in their header, under the names the packets use; the
 * values are the lobby codes of ActionFlag.
 */
namespace OnlinePlatform.Models
{
    public enum ActionCode
    {
        HANDLER_CODE_LOGIN_AUTH = ActionFlag.AcLgAuth,
        HANDLER_CODE_LOGIN_OUT = ActionFlag.AcLgLogout,
        HANDLER_CODE_KEEP_ALIVE = ActionFlag.AcLgKeepAlive,
        HANDLER_CODE_ENTER_ROOM = ActionFlag.AcLgEnterRoom,
        HANDLER_CODE_SYN_USER_LIST_ONLINE = ActionFlag.AcLgRequestUserList,
        HANDLER_CODE_PING = ActionFlag.AcLgPing,
        HANDLER_CODE_PING_RESULT = ActionFlag.AcLgPingAck
    }
}
