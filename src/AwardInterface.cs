/*
 * Shows the player's pending award records and lets them claim them. Loading requests the record
 * list, builds one grid row per record and sums the values per award type into three counters.
 * Claiming sends a second request and, on success, adds those counters to the local user totals
 * and closes the layer from the confirmation box. The counters are filled only by the list
 * response, so claiming depends on that load having finished.
 */
using System;
using Ifree;
using UnityEngine;

public class AwardInterface : MonoBehaviour
{
    public UIGrid m_objGrids;

    public GameObject m_objAwardRecordPrefab;

    public UILabel m_labelCount;

    private String m_strCash;

    private GameObject[] m_objRecords;

    private Int32 m_n32Coins = 0;

    private Int32 m_n32Gem = 0;

    private Int32 m_n32Ticket = 0;

    void OnLoad(UISystem.LoadOperation op)
    {
        // Keeps the layer in its loading state until OnAckGetAwards calls OnLoadOK.
        op.bInLoading = true;
        HttpClient.Instance.Request("user.php?do=GetUserSalary", null, OnAckGetAwards);
    }

    void OnAckGetAwards(Response res)
    {
        // Loading ends before the error check, so it is cleared on failure too, where the layer
        // then closes itself.
        UISystem.Instance.OnLoadOK(gameObject);
        if (res.NetError || !res.Success)
        {
            UISystem.Instance.Backward(gameObject);
            return;
        }

        // 初始化比赛记录
        m_objRecords = new GameObject[res.Data["SalaryInfos"].Count];
        for (Int32 i = 0; i < res.Data["SalaryInfos"].Count; i++)
        {
            m_objRecords[i] = GameObject.Instantiate(m_objAwardRecordPrefab) as GameObject;
            m_objRecords[i].transform.parent = m_objGrids.transform;
            m_objRecords[i].transform.localPosition = new Vector3(0, 0, 0);
            m_objRecords[i].transform.localScale = Vector3.one;
            // Zero-padded names keep alphabetical order equal to index order, e.g. index 7 becomes
            // 00007 and sorts before 00012.
            m_objRecords[i].name = i.ToString("00000");

            String awardType = res.Data["SalaryInfos"][i]["AwardType"].ToString();
            // Type 1 adds to coins, 2 to gems and 3 to tickets, and any other type adds nothing;
            // Int32.Parse throws if AwardValue is not an integer.
            if (awardType == "1")
                this.m_n32Coins = this.m_n32Coins + Int32.Parse(res.Data["SalaryInfos"][i]["AwardValue"].ToString());
            else if (awardType == "2")
                this.m_n32Gem = this.m_n32Gem + Int32.Parse(res.Data["SalaryInfos"][i]["AwardValue"].ToString());
            else if (awardType == "3")
                this.m_n32Ticket = this.m_n32Ticket + Int32.Parse(res.Data["SalaryInfos"][i]["AwardValue"].ToString());

            m_objRecords[i].GetComponent<AwardPrefab>().Init(res.Data["SalaryInfos"][i]);
        }

        m_objGrids.Reposition();
        // Shows the record count out of 50, e.g. 12 records give 12/50.
        m_labelCount.text = res.Data["SalaryInfos"].Count.ToString() + "/50";
    }

    void OnClickReceive()
    {
        HttpClient.Instance.Request("user.php?do=AwardSalary", null, OnAckReceive);
        UISystem.Instance.ShowLoading(gameObject);
    }

    void OnAckReceive(Response res)
    {
        UISystem.Instance.OnLoadOK(gameObject);
        if (res.NetError || !res.Success)
        {
            return;
        }

        UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", (layer) =>
        {
            Alpha_MsgBox msg = layer.GetComponent<Alpha_MsgBox>();
            msg.Init("award_success", "dialog_sclose");
            msg.SetCallback(this.click);
        });

        // Example: records of type 1 worth 100 and type 2 worth 5 add 100 to Coins and 5 to Cash,
        // while a zero total leaves its field untouched.
        UserData.Instance.Info.SalaryCount = 0;
        if (this.m_n32Coins != 0)
            UserData.Instance.Info.Coins = UserData.Instance.Info.Coins + this.m_n32Coins;
        if (this.m_n32Gem != 0)
            UserData.Instance.Info.Cash = UserData.Instance.Info.Cash + this.m_n32Gem;
        if (this.m_n32Ticket != 0)
            UserData.Instance.Info.Ticket = UserData.Instance.Info.Ticket + this.m_n32Ticket;
    }

    private void click(Int32 ret)
    {
        this.OnClickBack();
    }

    void OnClickBack()
    {
        UISystem.Instance.Backward(gameObject);
    }
}
