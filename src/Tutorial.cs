/*
 * Runs a first-play tutorial that reveals the aim button, the joystick button and the step texts
 * in order. It stores completion in PlayerPrefs, so later runs show both buttons at once. Each
 * ProceedTutorial call advances the static tutorialStepNo and shows the matching step half a
 * second later, and the fourth call finishes the tutorial. Separately, Update shows the step-four
 * text when the Tut PlayerPrefs key reads 2.
 */
using UnityEngine;
using UnityEngine.UI;

public class Tutorial : MonoBehaviour
{
	public static int tutorialStepNo;

	[Space(3)] 
	public GameObject joystickButton;
	public GameObject aimButton;

	[Space(3)] 
	public GameObject tutorialsText;
	public Text msgText;

	public Text step1Text;
	public Text step2Text;
	public Text step3Text;
	public Text step4Text;

	// Use this for initialization
	void Start()
    {
        // A missing key reads as 0, so a first run starts the tutorial with both buttons hidden.
        if (PlayerPrefs.GetInt("isTutorialCompleted") == 0)
        {
            tutorialStepNo = 0;
            tutorialsText.SetActive(true);

            joystickButton.SetActive(false);
            aimButton.SetActive(false);

            ProceedTutorial();
        }
        else
        {
            msgText.gameObject.SetActive(false);

            joystickButton.SetActive(true);
            aimButton.SetActive(true);
        }
    }

	public void RemoveMsgText()
	{
	    step1Text.gameObject.SetActive(false);
	    step2Text.gameObject.SetActive(false);
	    step3Text.gameObject.SetActive(false);
	    step4Text.gameObject.SetActive(false);
	}

	public void ProceedTutorial()
	{
	    // Calls beyond the fourth leave tutorialStepNo above 4 and schedule nothing.
	    tutorialStepNo++;
	    if (tutorialStepNo == 1)
	        Invoke("ActivateFirstStep", 0.5f);
	    else if (tutorialStepNo == 2)
	        Invoke("ActivateSecondStep", 0.5f);
	    else if (tutorialStepNo == 3)
	        Invoke("ActivateThirdStep", 0.5f);
	    else if (tutorialStepNo == 4)
	        Invoke("FinishTutorial", 0.5f);
    }

    void ActivateFirstStep()
	{
		aimButton.SetActive(true);
	    step1Text.gameObject.SetActive(true);
	}

    void ActivateSecondStep()
    {
        step2Text.gameObject.SetActive(true);
    }

    void ActivateThirdStep()
    {
        joystickButton.SetActive(true);
        step2Text.gameObject.SetActive(false);
        step3Text.gameObject.SetActive(true);
    }

    void ActivateFourthStep()
    {
        step3Text.gameObject.SetActive(false);
    }

    void ActivateFifthStep()
    {
        step4Text.gameObject.SetActive(true);
        // The step-four text stays up for 5 seconds; hide then sets Tut to 3, which stops Update
        // from rescheduling it.
        Invoke("hide", 5f);
    }

    void hide()
    {
	    step4Text.gameObject.SetActive(false);
	    PlayerPrefs.SetInt("Tut", 3);
    }

    void FinishTutorial()
    {
        RemoveMsgText();

        msgText.gameObject.SetActive(true);

        PlayerPrefs.SetInt("isTutorialCompleted", 1);
        // The completion message is hidden after 2.5 seconds.
        Invoke("RemoveFinalMsgText", 2.5f);
    }

    private void Update()
    {
        // While Tut is 2, queues the fifth step once; hide sets Tut to 3.
        if (PlayerPrefs.GetInt("Tut") == 2 && !IsInvoking("ActivateFifthStep") && !IsInvoking("hide"))
            Invoke("ActivateFifthStep", 0.5f);
    }

    void RemoveFinalMsgText()
    {
        msgText.gameObject.SetActive(false);
    }
}
