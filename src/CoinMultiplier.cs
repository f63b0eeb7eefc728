using System;
using UnityEngine;

public class CoinMultiplier : MonoBehaviour
{
    public static event Action OnCoinMultiplierActive;
}
