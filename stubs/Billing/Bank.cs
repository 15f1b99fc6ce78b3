// Stand-in for the platform's in-app billing SDK (its bank), through which IAPManager sells gem packs
// for money. It answers unpaid: every purchase fails; the catalog is empty and the balance is 0. Only a
// host's own call (a test) may fill the catalog or set the balance.
using System;
using System.Collections.Generic;

namespace Billing
{
    public static class Bank
    {
        /// <summary>The packs on sale; empty unless the host adds some.</summary>
        public static readonly List<ItemData> catalog = new List<ItemData>();

        /// <summary>The player's paid currency held by the bank.</summary>
        public static int balance;

        /// <summary>Answers with the catalog, or an error text.</summary>
        public static void GetItems(Action<List<ItemData>, string> callback)
        {
            callback(new List<ItemData>(catalog), null);
        }

        public static void GetBalance(Action<int, string> callback)
        {
            callback(balance, null);
        }

        /// <summary>Answers whether the pack was paid for: never.</summary>
        public static void Purchase(string sku, Action<bool, string> callback)
        {
            callback(false, catalog.Exists(i => i.sku == sku) ? "payment declined" : "unknown item " + sku);
        }
    }
}

/// <summary>A pack on sale: its sku, price, the currency it gives and the price as shown.</summary>
public class ItemData
{
    public string sku;
    public double price;
    public int value;
    public string displayPrice;
}
