/*
 * Shows a ranking list from the roulette server in a scrolling panel that reuses ten row objects.
 * OnLoad sends the rank request, and OnAckRank builds the rows and stores the ranks in m_JsData.
 * Update then watches the panel's y offset and moves rows that leave one end of the view to the
 * other end, giving each a new index and filling it from m_JsData. OnClickTop puts the rows and
 * the panel back at the top. The token and cash labels are refreshed every frame from the shared
 * data.
 */
using UnityEngine;
using System.Collections.Generic;

public class RouletteMyRecords : MonoBehaviour {
    public UIGrid m_Grid;
    public UILabel m_labelTokens;
    public UILabel m_labelCash;

    private GameObject[] m_objs; 
    private LitJson.JsonData m_JsData;
    private UIDraggablePanel m_objDraggablePanel;
    private UIPanel m_objPanel;
    /// <summary>
    /// Panel y at the top of the list, the reference for scroll offsets; m_fLastY is the y seen
    /// last frame, which tells the scroll direction.
    /// </summary>
    private float m_fOrignalY;
    private float m_fLastY;

    /// <summary>
    /// A pooled row and the rank index it shows; the index can run past the data or below zero, and
    /// then the row is hidden.
    /// </summary>
    private class Item
    {
        public int m_n32Index;
        public GameObject m_pobjGameObject;
    }

    List<Item> m_objRecords = new List<Item>();
    
    void OnLoad(UISystem.LoadOperation op){
        
        m_objDraggablePanel = m_Grid.gameObject.transform.parent.GetComponent<UIDraggablePanel>();
        m_objPanel = m_objDraggablePanel.gameObject.GetComponent<UIPanel>();

        m_labelTokens.text = Singleton<PlayGroundData>.Instance.m_n32Tokens.ToString();
        m_labelCash.text = UserData.Instance.Info.Cash.ToString();

        // Loading stays up until OnAckRank answers.
        op.bInLoading = true;

        WWWForm _form = new WWWForm();
        _form.AddField("type", "0");
        _form.AddField("suid", Singleton<PlayGroundData>.Instance.m_strSuid);

        HttpClient.Instance.Request2("roulette.php?do=getRankList", _form, OnAckRank);
    }

    void OnAckRank( Response2 res ){
        if( false == res.Success ){
            UISystem.Instance.OnLoadOK(this.gameObject);
            UISystem.Instance.Backward(gameObject);
            return;
        }

        // A later answer destroys earlier rows and detaches them from the grid before new ones are
        // built.
        if( m_objRecords.Count != 0 ){
            for( int i = 0; i < m_objRecords.Count; i++){
                Object.Destroy(m_objRecords[i].m_pobjGameObject);
            }
            m_objRecords.Clear();
            m_Grid.gameObject.transform.DetachChildren();
            
        }
        Singleton<PlayGroundData>.Instance.m_n32Tokens = int.Parse(res.Data["leftToken"].ToString() );
        m_JsData = res.Data["ranks"];
        int i2 = 0;
        {
        // Ten rows are made whatever the rank count; rows past the data are hidden so they stay
        // ready for reuse.
        while( i2 < 10)
        {  
        ResourceSystem.Load("GUI/PlayGround/RouletteResult", (prefab) =>
        {
            var _obj = GameObject.Instantiate(prefab) as GameObject;
            _obj.transform.parent = m_Grid.gameObject.transform;
            _obj.name = i2.ToString("000");
            _obj.transform.localScale = Vector3.one;
            _obj.transform.localPosition = new Vector3(0, 0, -2 );
            
            if( i2 < res.Data["ranks"].Count){
                _obj.GetComponent<RouletteResult>().Init(this,res.Data["ranks"][i2]);

            }else
            {
                _obj.SetActive(false);
            }
                
            Item _item = new Item();
            _item.m_n32Index = i2;
            _item.m_pobjGameObject = _obj;

            m_objRecords.Add(_item);
        });
        i2++;
        }
        }
        m_Grid.Reposition();
        // After the grid is positioned, the panel's y becomes the top reference and the last seen
        // y.
        m_fOrignalY = m_objPanel.transform.localPosition.y;
        m_fLastY = m_objPanel.transform.localPosition.y;
        UISystem.Instance.OnLoadOK(this.gameObject);
    }

    void Update(){
        m_labelTokens.text = Singleton<PlayGroundData>.Instance.m_n32Tokens.ToString();
        m_labelCash.text = UserData.Instance.Info.Cash.ToString();

        // Recycling reads the opposite end of the list after removing a row, so at least two rows
        // are needed.
        if (m_objRecords.Count < 2)
        {
            return;
        }

        


        int index;
        // When the panel moves up, index is the number of whole cells scrolled minus two rows kept
        // above the view. Example: with cellHeight 100 and 500 scrolled, index is 3, so rows 0, 1
        // and 2 move to the end as 10, 11 and 12.
        if( m_fLastY < m_objPanel.transform.localPosition.y ){
            float y = m_objPanel.transform.localPosition.y - m_fOrignalY;
            index = (int)(y / m_Grid.cellHeight);

            m_fLastY = m_objPanel.transform.localPosition.y;
            index -= 2 ; 

            while( m_objRecords[0].m_n32Index < index  ){
               
                    Item item = m_objRecords[0];
                    m_objRecords.RemoveAt(0);
                    item.m_n32Index = m_objRecords[ m_objRecords.Count - 1].m_n32Index +1 ;
                    m_objRecords.Add(item);
                    // Rows are placed by index, one cellHeight apart downward, not through the
                    // grid.
                    item.m_pobjGameObject.transform.localPosition =  new Vector3( 0, -item.m_n32Index * m_Grid.cellHeight, 0 );
                    if (item.m_n32Index >= m_JsData.Count || item.m_n32Index < 0)
                    {
                        item.m_pobjGameObject.SetActive(false);
                    }
                    else
                    {
                        item.m_pobjGameObject.SetActive(true);
                        item.m_pobjGameObject.GetComponent<RouletteResult>().Init(this, m_JsData[item.m_n32Index]);
                    }
                }
            
        } else if( m_fLastY > m_objPanel.transform.localPosition.y ){
            float y =  m_objPanel.transform.localPosition.y - m_fOrignalY;
            index = (int)(y/m_Grid.cellHeight);

            m_fLastY = m_objPanel.transform.localPosition.y;
            index -= 2;
            index += 10;
            
            while( m_objRecords[ m_objRecords.Count -1].m_n32Index > index  ){
               
                    Item item = m_objRecords[ m_objRecords.Count -1];
                    m_objRecords.RemoveAt(m_objRecords.Count-1 );
                    item.m_n32Index = m_objRecords[0].m_n32Index - 1 ;
                    m_objRecords.Insert(0, item);
                    item.m_pobjGameObject.transform.localPosition =  new Vector3( 0, -item.m_n32Index * m_Grid.cellHeight, 0 ) ;
                    if (item.m_n32Index >= m_JsData.Count || item.m_n32Index < 0)
                    {
                        item.m_pobjGameObject.SetActive(false);
                    }
                    else
                    {
                        item.m_pobjGameObject.SetActive(true);
                        item.m_pobjGameObject.GetComponent<RouletteResult>().Init(this, m_JsData[item.m_n32Index]);
                    }
                }
            
        }
        // Stored every frame, so the next frame compares against this position.
        m_fLastY = m_objPanel.transform.localPosition.y;

    }

    private void OnClickBack() {
        UISystem.Instance.Backward(gameObject);
    }

    private void OnClickMyRank()
    {
    }

    private void OnClickTop() {
        //させ整个玩家面板 回到
        if (m_objPanel.gameObject.GetComponent<SpringPanel>()  )
        {
            m_objPanel.gameObject.GetComponent<SpringPanel>().enabled = false;
        }
        // Needs the ten rows built by OnAckRank; each gets index 0 to 9 again and is filled or
        // hidden.
        for (int i = 0; i < 10; i++)
        {
            m_objRecords[i].m_n32Index  = i;
            m_objRecords[i].m_pobjGameObject.name = i.ToString("000");
            if ( i < m_JsData.Count)
            {
                m_objRecords[i].m_pobjGameObject.SetActive(true);
                m_objRecords[i].m_pobjGameObject.GetComponent<RouletteResult>().Init(this, m_JsData[i]);
            }else
            {
                m_objRecords[i].m_pobjGameObject.SetActive(false);
            }
        }
        m_Grid.Reposition();
        // The panel returns to the stored top y with a zero clip offset, and both y references are
        // reset to it.
        m_objPanel.transform.localPosition = new Vector3(m_objPanel.transform.localPosition.x, m_fOrignalY, m_objPanel.transform.localPosition.z);
        m_objPanel.clipRange = new Vector4(0,0,m_objPanel.clipRange.z,m_objPanel.clipRange.w);
        m_fOrignalY = m_objPanel.transform.localPosition.y;
        m_fLastY = m_objPanel.transform.localPosition.y;
    }
	




    /// <summary>
    /// Opens the add-token prefab over this screen at z -50.
    /// </summary>
    private void OnAddToken()
    {
        ResourceSystem.Load("GUI/PlayGround/AddTokenInterface", prefab =>
        {
            var _obj = GameObject.Instantiate(prefab) as GameObject;
            _obj.transform.parent = this.gameObject.transform;
            _obj.transform.localScale = Vector3.one;
            _obj.transform.localPosition = new Vector3(0, 0, -50);
        });
    }
}
