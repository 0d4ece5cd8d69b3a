/*
 * Unity component for a continue prompt. show turns on the resume and no-resume buttons and a
 * circular countdown image. Whichever comes first, a button press or the countdown running out, is
 * reported to the given listener, and the prompt then hides. Instance keeps the first component
 * that awakens.
 */
using UnityEngine;
using UnityEngine.UI;

public class ContinueWapper : MonoBehaviour
{
    public static ContinueWapper Instance;
    public GameObject _resumeBtn;
    public GameObject _noResumeBtn;
    public GameObject _circleSp;

    private Image _circleImage;
    private bool _isCircle = false;
    private float _percentValue;
    private float _fillAmount = 0f;

    private IContinueListener _listener;
    private void Awake() {
        if (Instance) {
        } else {
            Instance = this;
        }

        _circleImage = _circleSp.GetComponent<Image>();
        // The image's fill at load time becomes the countdown's starting value, which reset
        // restores before each show.
        _fillAmount = _circleImage.fillAmount;
        reset();
    }
    public void onResumeBtn() {
        // Without a listener the press is ignored and the prompt stays up. hide clears the
        // listener, so each show reports at most one outcome.
        if(_listener != null) {
            _listener.onResumeBtn();
            hide();
            reset();
        }
    }

    public void onNoResumeBtn() {
        if(_listener != null) {
            _listener.onNoResumeBtn();
            hide();
            reset();
        }
    }

    void onTimeout() {
        if(_listener != null) {
            _listener.onTimeOut();
            hide();
            reset();
        }
    }

    private void Start() {

    }

    private void Update() {
        if (_isCircle) {
            if(_percentValue >= 0.0f) {
                // Counts down by 0.005 per frame, so the timeout depends on frame rate: from a
                // full fill of 1 it takes about 200 frames, roughly 3.3 seconds at 60 fps.
                _percentValue -= 0.01f/2f;
            } else {
                _percentValue = 0.0f;
                _isCircle = false;
                _circleSp.SetActive(false);

                 onTimeout();
            }

            if(_circleSp != null)
                _circleImage.fillAmount = _percentValue;
        }
    }

    public void show(IContinueListener listener) {
        reset();
        _listener = listener;
        _resumeBtn.SetActive(true);
        _noResumeBtn.SetActive(true);
        _isCircle = true;
        _circleSp.SetActive(true);

    }

    public void hide() {
        _listener = null;
        _isCircle = false;
        reset();
        _resumeBtn.SetActive(false);
        _noResumeBtn.SetActive(false);
    }

    void reset() {
        _percentValue = _fillAmount;
    }


    public interface IContinueListener {
        void onResumeBtn();
        void onNoResumeBtn();
        void onTimeOut();
    }
}
