namespace IxsaLin {
    /// <summary>
    /// The screens; each opens from the prefab "Prefabs/UI/" + its name.
    /// </summary>
    public enum EnumUIType {
        MainUI,
        GiftUI,
        RankingListUI,
        FightUI,
        ArenaUI,
        BuyGoldUI,
        CharacterUI,
        ShopUI,
        BallUI,
        CaughtPetUI,
        TreasureHunterUI
    }
}
