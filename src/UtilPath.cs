using UnityEngine;

/// <summary>
/// Resource paths of the models and UI prefabs.
/// </summary>
public static class UtilPath {

    /// <summary>
    /// The pet models under Prefabs/Pets.
    /// </summary>
    public static readonly string[] PetNames = { "Motres", "Pebblor", "Fizzwick", "Gloomfin", "Sparrock", "Aurelisk" };

    public static string GetOneRandomPet() {
        return "Prefabs/Pets/" + PetNames[Random.Range(0, PetNames.Length)];
    }

    public static string GetRolePath(int model) {
        return "Prefabs/Role/Role" + model;
    }

    public static string GetUIPetCellPath() {
        return "Prefabs/UI/PetICell";
    }
}
