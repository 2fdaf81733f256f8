// Stand-in for the platform's billing service: it answers unpaid (a purchase is refused, nothing is restored) unless a
// test's own call has marked the product paid; what is paid is kept in the device's PlayerPrefs.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class BillingService
{
    private const string c_paidKey = "BillingService.Paid";

    public static void MarkPaid(string productIdentifier)
    {
        PlayerPrefs.SetString(c_paidKey, string.Join(";", Restore().Union(new[] { productIdentifier })));
    }

    public static bool Purchase(string productIdentifier, int quantity)
    {
        bool paid = Restore().Contains(productIdentifier);
        Debug.Log("Billing: purchase of " + quantity + " x " + productIdentifier + (paid ? ": paid" : ": refused, not paid"));
        return paid;
    }

    public static List<string> Restore()
    {
        return PlayerPrefs.GetString(c_paidKey, string.Empty).Split(new[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries).ToList();
    }
}
