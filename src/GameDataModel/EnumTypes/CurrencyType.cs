namespace GameDataModel.EnumTypes
    {
    public enum CurrencyType
        {
        //start at 0 so we don't need yet to do anything in places where it's currencyType - 1
        MONEY = 0,
        GOLD = 1,
        GEMS = 2,
        STAMINA = 3,
        ITEM = 4,
        }
    }
