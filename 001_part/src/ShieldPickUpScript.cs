/*
 * Gives the shield when the player walks into this pickup: it instantiates shieldObject as the
 * player's gadget_object. The pickup removes itself in Update whenever the player holds any
 * gadget, which includes right after it is collected.
 */
using UnityEngine;

[System.Serializable]
public class ShieldPickUpScript : MonoBehaviour
{
    public GameObject shieldObject;
    private GameObject playerObject;
    private PlayerDataFunctions playerScript;
    
    public new virtual void Start (  ) 
    
    {
        playerObject = PlayerDataFunctions.GetPlayerObject();
        playerScript = ( PlayerDataFunctions ) playerObject.GetComponent( typeof( PlayerDataFunctions ) ) ;
    }
    
    public virtual void Update (  )  {
        if( playerScript.gadget_object )
        UnityEngine.Object.Destroy(gameObject);
    }
    
    public virtual void OnTriggerEnter(Collider other){
        if(other.gameObject.CompareTag("Player")) {
            ( ( PlayerDataFunctions ) other.gameObject.GetComponent( typeof( PlayerDataFunctions ) ) ).gadget_object = ObjectRecycler.Instantiate( shieldObject, Vector3.zero, Quaternion.identity );
            playerScript.Cheer(false);
        }
    }
    
    public virtual void Main (  ) 
    {
    }
}
