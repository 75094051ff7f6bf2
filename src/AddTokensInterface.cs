/*
 * Popup that steps through four cash amounts, shows how many tokens each would buy at the shared
 * exchange rate, and asks the server to convert the amount on screen. Start fills the token table
 * from PlayGroundData. The arrow handlers move one index and relabel both labels. The server's
 * reply adjusts both the cash and the token balance.
 */
using UnityEngine;
using LitJson;

public class AddTokensInterface : MonoBehaviour
{
    public UILabel m_labelCash;                                 // 现金
    public UILabel m_labelToken;                                // 游戏币

    /// <summary>
    /// Index of the preset shown in both labels; the arrow handlers keep it within 0..3.
    /// </summary>
    private int cnt = 0;
    public int[] m_n32Cash = new int[4];                        // 现金标签显示值
    public int[] m_n32token = new int[4];                       // 游戏币标签显示值
    // Use this for initialization
    void Start() {
        cnt = 0;
        m_labelCash.text = m_n32Cash[cnt].ToString();
        m_labelToken.text = m_n32token[cnt].ToString();

        // Each token value is its cash value times the exchange rate, e.g. cash 10 at rate 100
        // gives 1000; the token label is written again once the table is filled.
        m_n32token[0] = m_n32Cash[0] * Singleton<PlayGroundData>.Instance.m_n32Exchange;
        m_n32token[1] = m_n32Cash[1] * Singleton<PlayGroundData>.Instance.m_n32Exchange;
        m_n32token[2] = m_n32Cash[2] * Singleton<PlayGroundData>.Instance.m_n32Exchange;
        m_n32token[3] = m_n32Cash[3] * Singleton<PlayGroundData>.Instance.m_n32Exchange;
        m_labelToken.text = m_n32token[cnt].ToString();
    }

    // 往左切换
    void OnClickLeft() {
        if (cnt == 0) {
            return;
        }

        cnt--;

        m_labelCash.text = m_n32Cash[cnt].ToString();
        m_labelToken.text = m_n32token[cnt].ToString();
    }

    // 往右切换
    void OnClickRight() {
        // The bound 3 matches the four entries of both arrays.
        if (cnt >= 3) {
            return;
        }

        cnt++;

        m_labelCash.text = m_n32Cash[cnt].ToString();
        m_labelToken.text = m_n32token[cnt].ToString();
    }

    // 取消按钮回调
    void OnCancelButton() {
        Destroy(gameObject);
    }

    // 确认按钮回调
    void OnSureButton() {
        WWWForm form = new WWWForm();
        // The amount sent is the label's text, so it is whichever preset is on screen.
        form.AddField("crystalCount", m_labelCash.text);
        form.AddField("suid", Singleton<PlayGroundData>.Instance.m_strSuid);

        HttpClient.Instance.Request2("login.php?do=exchangeTokens", form, OnAckExchange);
        UISystem.Instance.ShowLoading(null);
    }

    void OnAckExchange(Response2 res) {
        UISystem.Instance.OnLoadOK(null);

        if (!res.Success) {
            return;
        }

        // Both balances move by the amounts the server reports, not by the preset that was sent,
        // and the popup stays open afterwards.
        UserData.Instance.Info.Cash -= int.Parse(res.Data["crystalCount"].ToString());
        Singleton<PlayGroundData>.Instance.m_n32Tokens += int.Parse(res.Data["num"].ToString());
    }
}
