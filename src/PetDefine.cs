public static class PetDefine {

    /// <summary>
    /// The sprite file of a kind of monster: its id.
    /// </summary>
    public static string GetSecurPetFileName(int mid) {
        return mid.ToString();
    }
}
