/*
 * Its OnClick handler opens the award interface layer.
 */
using UnityEngine;
using Ifree;

public class AwardHint : MonoBehaviour
{
    void OnClick()
    {
        UISystem.Instance.CreateLayer("MainInterface/Award/AwardInterface");
    }
}
