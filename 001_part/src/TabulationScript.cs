using UnityEngine;

//goes on tabulation button that increases tabulation score
//goes on TabulationHamm
[System.Serializable]
public class TabulationScript : MonoBehaviour
{
    public GameObject BonusGame;
    public GameObject HalfCircleRightCover;
    public GameObject HalfCircleLeftCover;
    public UITexture HalfCircleRightCoverSprite;
    public UILabel Counter;
    public int TimeSlices;
    public float Timer;
	
	/// <summary>
	/// Each call advances the meter one slice of 3.6 degrees (360/100), so 100 calls make a full
	/// circle: slices 0-49 turn the right cover, slices 50 and up turn the left one.
	/// </summary>
	public virtual void Tabulate()
	{
		float zRotation;
		
		//if less than 50, rotate the sprite on the right
        if (TimeSlices < 50)
        {
            // Subtracting turns the cover clockwise; eulerAngles wraps into 0-360, so the
            // subtraction keeps working past zero.
            zRotation = (HalfCircleRightCover.transform.eulerAngles.z - (360f / 100f));
            Vector3 eulerRotation = HalfCircleRightCover.transform.eulerAngles;
            eulerRotation.z = zRotation;

            HalfCircleRightCover.transform.eulerAngles = eulerRotation;
        }

        // if greater than 50
        if (TimeSlices >= 50)
        {
            //turn off sprite on right
            HalfCircleRightCoverSprite.enabled = false;

            //rotate cover on left
            zRotation = HalfCircleLeftCover.transform.eulerAngles.z - (360f / 100f);
            Vector3 eulerRotation = HalfCircleLeftCover.transform.eulerAngles;
            eulerRotation.z = zRotation;

            HalfCircleLeftCover.transform.eulerAngles = eulerRotation;
        }


        // after 100
        if (TimeSlices == 100)
        {
			// At exactly 100 the left cover is zeroed and the bonus game opens; the slice count is
			// only reset in Update, after the bonus game has been active for more than a second.
			int degreeZR = 0;
            //reset the left cover back to position
            Vector3 eulerRotation2 = HalfCircleLeftCover.transform.eulerAngles;
            eulerRotation2.z = degreeZR;

            HalfCircleLeftCover.transform.eulerAngles = eulerRotation2;

            //bring up the bonus game
            BonusGame.SetActive(true);
            Counter.enabled = false;
        }
        
        Counter.text = string.Empty + TimeSlices;
        GetComponent<AudioSource>().Play();
		
	}
	
	/// <summary>
	/// While the bonus game is active this counts time, and after one second it restores both
	/// covers (left to 180, right to 0), closes the bonus game and zeroes the slice count and
	/// timer.
	/// </summary>
	public virtual void Update()
	{
		bool checkActive = true;

        if (BonusGame.activeInHierarchy == checkActive)
        {
            Timer += Time.deltaTime;

            if (Timer > 1)
            {
				
				int degreeZR = 180;
				//reset the left cover back to position
                Vector3 eulerRotation2 = HalfCircleLeftCover.transform.eulerAngles;
                eulerRotation2.z = degreeZR;

                HalfCircleLeftCover.transform.eulerAngles = eulerRotation2;

				degreeZR = 0;
				
				//reset right cover back to position
                eulerRotation2 = HalfCircleRightCover.transform.eulerAngles;
                eulerRotation2.z = degreeZR;

                HalfCircleRightCover.transform.eulerAngles = eulerRotation2;
				
				//restore sprite back to normal
                HalfCircleRightCoverSprite.enabled = true;
				
				//restore back to normal
                BonusGame.SetActive(false);
                Counter.enabled = true;
				// Counter.text is not refreshed here, so the old number stays shown until the next
				// Tabulate call.
				TimeSlices = 0;
                Timer = 0;
            }
		}
	}
}
