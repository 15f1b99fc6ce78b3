// Stand-in for the platform's in-app billing SDK (its bank), through which IAPManager sells gem packs
// for money. It answers unpaid: the catalog is empty, the balance is 0 and every purchase fails. Only a
// host's own call (a test) may fill the catalog, set the balance or let purchases go through.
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

        /// <summary>False: no purchase is paid. A host may set it to let purchases succeed.</summary>
        public static bool purchasesSucceed;

        /// <summary>Answers with the catalog, or an error text.</summary>
        public static void GetItems(Action<List<ItemData>, string> callback)
        {
            callback(new List<ItemData>(catalog), null);
        }

        public static void GetBalance(Action<int, string> callback)
        {
            callback(balance, null);
        }

        /// <summary>Answers whether the pack was paid for; a paid pack adds its value to the balance.</summary>
        public static void Purchase(string sku, Action<bool, string> callback)
        {
            ItemData item = catalog.Find(i => i.sku == sku);
            if (item == null)
            {
                callback(false, "unknown item " + sku);
                return;
            }
            if (!purchasesSucceed)
            {
                callback(false, "payment declined");
                return;
            }
            balance += item.value;
            callback(true, null);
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
