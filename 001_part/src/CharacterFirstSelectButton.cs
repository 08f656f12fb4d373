/*
 * Button on the first-time character select that passes its selection to FirstTimeCharacterSelect,
 * with characterID choosing which handler is called.
 */
using UnityEngine;

[System.Serializable]
public class CharacterFirstSelectButton : MonoBehaviour
{
    public FirstTimeCharacterSelect firstTimeCharacterSelect;
    public int characterID = 1;

    public GameObject selected;
    public UIPanel panel;

    public virtual void OnSelected()
    {
        // The collider is turned off for any characterID, including one outside 1 to 4 that
        // matches no case.
        GetComponent<Collider> ().enabled = false;
        Debug.Log("Disabling " + this.name);


        switch (characterID)
        {
            case 1:
                firstTimeCharacterSelect.OnLeoSelected();
                break;

            case 2:
                firstTimeCharacterSelect.OnRaphSelected();
                break;

            case 3:
                firstTimeCharacterSelect.OnDonSelected();
                break;

            case 4:
                firstTimeCharacterSelect.OnMikeSelected();
                break;
        }
    }
}
