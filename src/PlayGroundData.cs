/*
 * Shared state from the account check: exchange rate, token balance and the suid sent with later
 * requests.
 */
using UnityEngine;

public class PlayGroundData : Singleton<PlayGroundData> {
    public int m_n32Exchange = 0;                               // 兑换比例
    public int m_n32Tokens = 0;                                 // 游戏币
    public string m_strSuid = string.Empty;                     // 传递标识字段
}
