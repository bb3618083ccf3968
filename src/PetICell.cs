/*
 * Shows one pet in a fight. SetPet loads the pet's sprite through UIManager by its mid and writes
 * its name and a "LV n" level. DoAttack and DoDamage fire the animator trigger of the same name
 * and play the matching UI sound. Die fires "Die" and then deactivates the object.
 */
using UnityEngine;
using UnityEngine.UI;
using IxsaLin;
using Beltera;

/// <summary>
/// A pet on the fight screen.
/// </summary>
public class PetICell : MonoBehaviour {

    public Image PetImage;
    public Text NameLabel;
    public Text LevelLabel;
    public Animator PetAnimator;

    public void SetPet(Monster monster) {
        PetImage.sprite = UIManager.Instance.LoadPetSprite(monster.mid);
        NameLabel.text = monster.name;
        LevelLabel.text = "LV " + monster.level;
    }

    public void Hide() {
        gameObject.SetActive(false);
    }

    public void DoAttack() {
        PetAnimator.SetTrigger("Attack");
        DDOLSingleton<UIAudioManager>.Instance.PlayUISound(UIAudioManager.UIAudioType.Punch);
    }

    public void DoDamage() {
        PetAnimator.SetTrigger("Damage");
        DDOLSingleton<UIAudioManager>.Instance.PlayUISound(UIAudioManager.UIAudioType.Damage);
    }

    public void Die() {
        PetAnimator.SetTrigger("Die");
        Hide();
    }
}
