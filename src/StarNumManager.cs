using UnityEngine;

/// <summary>
/// Shows as many of its star sprites as the number given.
/// </summary>
public class StarNumManager : MonoBehaviour
{
    public GameObject[] m_objStars;

    public void setStarNum(int num)
    {
        for (int i = 0; i < m_objStars.Length; i++)
        {
            m_objStars[i].SetActive(i < num);
        }
    }
}
