/*
 * Stores a single public integer, fonNum, with no behaviour.
 */
using UnityEngine;

public class TopFonScr : MonoBehaviour
{
    [Header("Data is changed programmatically")]
    public int fonNum;
}
