/*
 * Counts a level's time limit down as minutes and seconds in a UI text, and opens the game-over
 * panel when it runs out. Start reads the level's minutes from totalMint and schedules CountDown.
 * CountDown then reschedules itself every timerSpeed seconds. The level's totalMint entry is
 * decremented in place, and GrantExtraTimer overwrites it to resume counting.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;


public class Timer : MonoBehaviour
{
 



	private bool isTimeEnded;
	private int setSec;
	private int secondsSpent;
	private int totalTimeInSec;
	private bool nextMinute;
	
	 int currentIndex;
         public List<int> totalMint; 
	[Space (5)]
	public Text timerText;
	public int rewardTimer=1;
	public float timerSpeed = 1f;

    void Start()
    {

        isTimeEnded = false;
		nextMinute = true;
		for(int i=0;i<totalMint.Count;i++)
		{
			if(Mainmenu.selectedLevel==i)
			{
				secondsSpent = totalMint[i]*60;
				currentIndex=i;
				break;
			}
			 
		}
		
		totalTimeInSec = secondsSpent;
		Invoke("CountDown", 1);
    }

    public void CountDown()
    {
		// When nextMinute is true, one minute is taken and setSec reloads to 59; otherwise setSec
		// ticks down, and reaching 0 takes the next minute on the next tick, so a minute is 60 ticks.
		if(nextMinute == true)
		{
			if(totalMint[currentIndex] > 0)
			{
				totalMint[currentIndex] --;
				nextMinute = false;
				setSec = 59;
			}
			else
			{
				timerText.text = "时间到了";
				
				Gameover.gameoverReason = 2;
				timerText.fontSize = 45;
				if(!isTimeEnded)
				{
					isTimeEnded = true;

					GetComponent<Gameover>().activateGameoverPanel();
				}
			}
		}
		else
		{
			if(setSec > 0)
			{
				setSec --;
			}
			if(setSec == 0)
			{
				nextMinute = true;
			}
		}

		// For a 3-minute level totalTimeInSec is 180, so the text turns yellow while secondsSpent
		// is between 90 and 120, and red once it falls below 30.
		if(secondsSpent < totalTimeInSec/1.5 && secondsSpent > totalTimeInSec/2)
		{
			timerText.color = Color.yellow;
		}
		else if(secondsSpent < 30)
		{
			timerText.color = Color.red;
		}
		
		secondsSpent--;
       if(totalMint[currentIndex]>=0)
       { if(setSec>= 10)
             timerText.text = totalMint[currentIndex]+":"+setSec;
         else if(!isTimeEnded)
            timerText.text = totalMint[currentIndex]+":"+"0"+setSec;   
	 }   

        Invoke("CountDown", timerSpeed);
    }


 


    public void GrantExtraTimer()
    {
        // Setting nextMinute makes the next tick take one granted minute and reload setSec to 59;
        // clearing isTimeEnded lets the panel open again.
        nextMinute = true;
        isTimeEnded = false;
		totalMint[currentIndex]=rewardTimer;
		secondsSpent = totalMint[currentIndex]* 60;

	
		timerText.text = totalMint[currentIndex]+":"+setSec;
		totalTimeInSec = secondsSpent;
    }
 
} //Class
