using System;
using IAPPackage;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's part: it builds in code what the scene would hold, runs the frames and presses the
/// prompt's buttons, as the engine and a player would.
/// </summary>
public static class Program {
    private const float FRAME = 1f / 60f;

    public static void Main(string[] args) {
        if(args.Length >= 2 && args[0] == "play") {
            if(args.Length > 2) {
                UnityEngine.Random.InitState(int.Parse(args[2]));
            }
            Play(args[1]);
            PlayerPrefs.Save();
            BaseDataPerfs perfs = BaseDataPerfs.Instance;
            Console.WriteLine($"score {Neuron.GetCurrentRun().score}; saved level {perfs.getCurLevel()}, skin {perfs.getCurSkin()}, days in a row {perfs.getContinuityPlayDayCount()}");
        } else if(args.Length >= 2 && args[0] == "buy" && (args[1] == "ads" || args.Length > 2)) {
            IAPHelper helper = IAPHelper.Instance;
            EngineLoop.Frame(FRAME);
            if(args[1] == "ads") {
                helper.BuyRemovedAds(bought => Console.WriteLine("bought: " + bought));
                Console.WriteLine("ads removed: " + helper.IsAdsRemoved());
            } else {
                int skin = int.Parse(args[2]);
                helper.BuySkin(skin, (index, bought) => Console.WriteLine("bought: " + bought));
                Console.WriteLine($"skin {skin} purchased: " + helper.IsPurchesSkin(skin));
            }
            PlayerPrefs.Save();
        } else {
            Console.WriteLine("usage: play resume|decline|wait [seed] | buy ads | buy skin N");
        }
    }

    /// <summary>
    /// Plays one level; whenever the prompt's buttons show, it presses resume or decline as
    /// answer says, and with any other answer lets the countdown run out.
    /// </summary>
    public static Neuron Play(string answer) {
        new GameObject("Camera").AddComponent<GameCamera>();
        BuildPrompt();
        Neuron neuron = new GameObject("Neuron").AddComponent<Neuron>();
        while(neuron.enabled) {
            EngineLoop.Frame(FRAME);
            ContinueWapper prompt = ContinueWapper.Instance;
            if(prompt._resumeBtn.activeSelf && answer == "resume") {
                Console.WriteLine("continue? resume");
                prompt.onResumeBtn();
            } else if(prompt._noResumeBtn.activeSelf && answer == "decline") {
                Console.WriteLine("continue? decline");
                prompt.onNoResumeBtn();
            }
        }
        return neuron;
    }

    /// <summary>
    /// Its fields are set before it is activated, so that its Awake finds them.
    /// </summary>
    public static ContinueWapper BuildPrompt() {
        GameObject promptObject = new GameObject("ContinueWapper");
        promptObject.SetActive(false);
        ContinueWapper prompt = promptObject.AddComponent<ContinueWapper>();
        prompt._resumeBtn = new GameObject("ResumeButton");
        prompt._resumeBtn.SetActive(false);
        prompt._noResumeBtn = new GameObject("NoResumeButton");
        prompt._noResumeBtn.SetActive(false);
        prompt._circleSp = new GameObject("Circle");
        prompt._circleSp.AddComponent<Image>();
        prompt._circleSp.transform.SetParent(prompt._resumeBtn.transform);
        promptObject.SetActive(true);
        return prompt;
    }
}
