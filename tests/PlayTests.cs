/*
 * Plays whole levels through Program.Play with each answer to the prompt and checks the saved
 * level, then drives the continue prompt alone with a counting listener. The constructor clears
 * the saved values and reseeds the random generator, so each test starts from empty saved values
 * and the same ring colours.
 */
using UnityEngine;
using Xunit;

public sealed class PlayTests {
    private sealed class Listener : ContinueWapper.IContinueListener {
        public int resumed;
        public int ended;

        public void onResumeBtn() {
            resumed++;
        }

        public void onNoResumeBtn() {
            ended++;
        }

        public void onTimeOut() {
            ended++;
        }
    }

    public PlayTests() {
        PlayerPrefs.DeleteAll();
        // This seed meets a wrong colour on the first ring.
        Random.InitState(1);
    }

    [Fact]
    public void AResumedLevelIsPlayedToItsEndAndTheNextLevelSaved() {
        // Resuming each time the prompt shows lets the ball break the wrong ring and reach the
        // last one, which raises the stored level by one.
        Neuron neuron = Program.Play("resume");

        Assert.False(neuron.enabled);
        Assert.True(Neuron.GetCurrentRun().score > 0);
        Assert.Equal(1, BaseDataPerfs.Instance.getCurLevel());
    }

    [Theory]
    [InlineData("decline", false)]
    [InlineData("wait", true)]
    public void ADeclinedOrTimedOutRunEndsWithTheLevelKept(string answer, bool timedOut) {
        // With wait, Play presses neither button, so the prompt's countdown ends the run.
        Neuron neuron = Program.Play(answer);

        Assert.False(neuron.enabled);
        Assert.Equal(0, BaseDataPerfs.Instance.getCurLevel());
        // Only a countdown that runs out hides the circle.
        Assert.Equal(timedOut, !ContinueWapper.Instance._circleSp.activeSelf);
    }

    [Fact]
    public void ResumeCallsTheListenerOnceAndHidesTheButtons() {
        ContinueWapper prompt = Program.BuildPrompt();
        Listener listener = new Listener();
        prompt.show(listener);
        Assert.True(prompt._resumeBtn.activeSelf && prompt._noResumeBtn.activeSelf);

        // The second resume and the decline come after the buttons are hidden and must not reach
        // the listener.
        prompt.onResumeBtn();
        prompt.onResumeBtn();
        prompt.onNoResumeBtn();

        Assert.Equal(1, listener.resumed);
        Assert.Equal(0, listener.ended);
        Assert.False(prompt._resumeBtn.activeSelf || prompt._noResumeBtn.activeSelf);
    }
}
