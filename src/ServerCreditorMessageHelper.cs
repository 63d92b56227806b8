using UnityEngine;
using System;

/// <summary>
/// Shows a server credit on its message: the text, the amount and the currency given.
/// </summary>
public class ServerCreditorMessageHelper : MonoBehaviour
{
    public void Setup(string text, int value, PurchaseCurrency currency)
    {
        throw new NotImplementedException();
    }
}
