/*
 * Drives a scrolling news line and a lottery countdown. Start waits two seconds after a non-empty
 * initial text and then asks the server for the line, which Finish or Failed writes into
 * runningText. Each frame, Update reads MasterController.Init.waitWaktu as a one-shot signal that
 * starts or stops the countdown. It then runs Waktu to refresh the remaining time, and slides the
 * text left before snapping it back to its start.
 */
using UnityEngine.UI;
using UnityEngine;
using System.Collections;
using System;

public class RunningText : MonoBehaviour
{
    public Text runningText;
    public Text waktuText;

    /// <summary>
    /// Set after Start's delay; until then the text does not move.
    /// </summary>
    bool wait;
    Vector2 AwalPos;

    /// <summary>
    /// Moment the countdown started; Waktu measures elapsed time from it.
    /// </summary>
    public DateTime TimeAwal;

    public Image adminBAg;
    public Image bagShowNumber;

    // Use this for initialization
    IEnumerator Start()
    {
        if (runningText == null)
        {
            yield break;
        }

        AwalPos = runningText.rectTransform.anchoredPosition;
        yield return new WaitForEndOfFrame();

        if (runningText.text.Length <= 0)
        {
            yield break;
        }

        yield return new WaitForSeconds(2);
        wait = true;

        LoadRunningText();
    }

    bool waitWaktu;
    TimeSpan tempTime;

    double timeNeeded = 300;

    void Waktu()
    {
        if (!waitWaktu)
        {
            return;
        }

        // Remaining seconds are the shared total minus the time since TimeAwal. For a total of 300
        // with 45 s elapsed this gives 255 s, a TimeSpan of 4:15, shown as "04:15" by the minutes
        // branch.
        double selisih = (DateTime.Now - TimeAwal).TotalSeconds;

        timeNeeded = MasterController.Init.timeNeeded - selisih;

        tempTime = TimeSpan.FromSeconds(timeNeeded);

        if (tempTime.Days > 0)
        {
            waktuText.text = string.Format("{0:00}:{1:00}", tempTime.Minutes, tempTime.Seconds);
            if (runningText != null)
            {
                runningText.text = string.Format("LOTTERY OPEN {0:00}:{1:00}", tempTime.Minutes, tempTime.Seconds);
            }
        }
        else if (tempTime.Hours > 0)
        {
            // At an hour or more the display switches to hours:minutes, e.g. 3725 s shows "01:02".
            waktuText.text = string.Format("{0:00}:{1:00}", tempTime.Hours, tempTime.Minutes);
            if (runningText != null)
            {
                runningText.text = string.Format("LOTTERY OPEN {0:00}:{1:00}", tempTime.Hours, tempTime.Minutes);
            }
        }
        else if (tempTime.Minutes > 0)
        {
            waktuText.text = string.Format("{0:00}:{1:00}", tempTime.Minutes, tempTime.Seconds);
            if (runningText != null)
            {
                runningText.text = string.Format("LOTTERY OPEN {0:00}:{1:00}", tempTime.Minutes, tempTime.Seconds);
            }
        }
        else if (tempTime.Seconds > 0)
        {
            waktuText.text = string.Format("{0:00}:{1:00}", tempTime.Minutes, tempTime.Seconds);
            if (runningText != null)
            {
                runningText.text = string.Format("LOTTERY OPEN {0:00}:{1:00}", tempTime.Minutes, tempTime.Seconds);
            }
        }
        else
        {
            // Reached once the remaining time drops below one second or goes negative; the
            // countdown ends and the banner text returns.
            if (adminBAg != null)
            {
                adminBAg.gameObject.SetActive(false);
                waktuText.text = "Time Prepare";
            }
            else
            {
                waktuText.text = string.Empty;
            }

            if (bagShowNumber != null)
            {
                bagShowNumber.gameObject.SetActive(false);
            }

            if (runningText != null)
            {
                runningText.text = "DENMARK LIVE LOTTERY";
            }

            waitWaktu = false;
            print("SELSEA");
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (MasterController.Init.user == null)
        {
            return;
        }

        // The shared flag is cleared as soon as it is read, so each raise acts as one toggle: the
        // first starts the countdown, and a second one while it runs stops it.
        if (MasterController.Init.waitWaktu && !waitWaktu)
        {
            print("Masuk lalalala=" + DateTime.Now);
            
            if (bagShowNumber != null)
            {
                bagShowNumber.gameObject.SetActive(true);
            }

            TimeAwal = DateTime.Now;
            MasterController.Init.waitWaktu = false;
            waitWaktu = true;

   
        }
        else if (MasterController.Init.waitWaktu && waitWaktu)
        {
            MasterController.Init.waitWaktu = false;
            print("masuk sini lala b wah");
            if (adminBAg != null)
            {
                waktuText.text = "Time Prepare";
            }
            else
            {
                waktuText.text = string.Empty;
            }

            waitWaktu = false;

            if (bagShowNumber != null)
            {
                bagShowNumber.gameObject.SetActive(false);
            }

            if (runningText != null)
            {
                runningText.text = "DENMARK LIVE LOTTERY";
            }
        }

        Waktu();

        if (runningText == null)
        {
            return;
        }

        if (!wait)
        {
            return;
        }

        float oldPosition = runningText.rectTransform.anchoredPosition.x;

        // Moves toward x = -504 at 50 units per second. When a frame no longer changes x the
        // target has been reached, and the text jumps back to AwalPos.
        runningText.rectTransform.anchoredPosition = Vector2.MoveTowards(runningText.rectTransform.anchoredPosition, new Vector2(-504.0f, -1), 75.0f / 1.5f * Time.deltaTime);

        if (runningText.rectTransform.anchoredPosition.x == oldPosition)
        {
            runningText.rectTransform.anchoredPosition = AwalPos;
        }
    }

    /// <summary>
    /// Called from Start only after the delay; the reply replaces the initial text.
    /// </summary>
    public void LoadRunningText()
    {
        NetworkManager.Instance.DisplayRunText(Finish, Failed, Failed);
    }

    public void Finish(string msg)
    {
        print("finidh text" + msg);

        runningText.text = msg;
    }

    public void Failed(string msg)
    {
        print("failed text" + msg);
        runningText.text = string.Empty;
    }
}
