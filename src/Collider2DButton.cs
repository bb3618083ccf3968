using UnityEngine;

public class Collider2DButton : MonoBehaviour
{
    [SerializeField] private int ButtonIdx;
    [SerializeField] private ArenaUIView arenaUIView;

    private bool isDown = false;

    private void OnMouseDown()
    {
        this.isDown = true;
        Debug.Log("Down...");
    }

    private void OnMouseUpAsButton()
    {
        // The team is selected only when the press began and ended on this collider.
        if(this.isDown)
        {
            arenaUIView.SelectFightPanelTeam(ButtonIdx);
        }
        this.isDown = false;
        Debug.Log("Up");
    }
}
