/*
 * Holds the ids of items chosen for purchase and has no behaviour.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BuyButton : MonoBehaviour {
    public List<int> choosedItems = new List<int>();
}
