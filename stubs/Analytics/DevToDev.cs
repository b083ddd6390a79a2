// Stand-in for the DevToDev analytics SDK: events are log lines; the receipt check stands for a verification server and always refuses.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DevToDev
{
    public enum ReceiptVerificationStatus
    {
        InvalidReceipt,
        VerificationFailed,
        VerificationPassed,
        BillingUnavaible
    }

    public class CustomEventParams
    {
        internal readonly List<string> values = new List<string>();

        public void AddParam(string key, object value)
        {
            values.Add(key + "=" + value);
        }
    }

    public static class Analytics
    {
        public static void CustomEvent(string eventName, CustomEventParams eventParams)
        {
            Debug.Log("DevToDev: " + eventName + " " + string.Join(", ", eventParams.values));
        }

        public static void RealPayment(string transactionId, float inAppPrice, string inAppName, string inAppCurrencyISOCode)
        {
            Debug.Log("DevToDev: real_payment transaction_id=" + transactionId + ", price=" + inAppPrice + ", product_name=" + inAppName + ", currency=" + inAppCurrencyISOCode);
        }
    }

    public static class AntiCheat
    {
        public static void VerifyReceipt(string receipt, string transactionId, string publicKey, Action<ReceiptVerificationStatus> callback)
        {
            // Every receipt gets VerificationFailed at once with no check made, while the DevToDev
            // SDK checks the receipt and reports that outcome.
            callback(ReceiptVerificationStatus.VerificationFailed);
        }
    }
}
