using UnityEngine;

public static class GameSetting
{
    // The store's currency and prices cached for a shop's first showing, over all eleven products:
    // 0 5gems, 1 45gems, 2 100gems, 3 2500coins, 4 4500coins, 5 10000coins, 6 kitchenpack,
    // 7 restaurantpack, 8 megachefpack, 9 beginnerpack, 10 upgradelifes.
    public static string IAP_Currency = "";
    public static string[] localPriceArray = { "", "", "", "", "", "", "", "", "", "", "" };

    public static int Num_Levels = 1;
    public static int Round_Pan_Num;
    public static int Dish_Bugger_Num;
    public static int Square_Pan_Num;
    public static int Dish_Hotdog_Num;

    public static void showNoInternetPopup()
    {
        Object.Instantiate(Resources.Load("NoInternet") as GameObject);
    }
}
