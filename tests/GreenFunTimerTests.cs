/*
 * Tests the wheel draw from end to end, reading the wheel angle, the audio lines that the scene
 * logs to Output, the bet and win state, and the button states after simulated waits. The spin
 * path needs a stopping point, and the Spine path plays a named animation before it ends the draw.
 * The last test checks that the sound manager survives a return to the main menu.
 */
using GreenFunTimer;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GreenFunTimerTests : SceneTest
{
    /// <summary>
    /// Wheel angle around z, in degrees.
    /// </summary>
    static float WheelAngle => GameObject.Find("Wheel").transform.eulerAngles.z;

    [Fact]
    public void Spin_eases_the_wheel_onto_the_digit_and_ends_the_draw()
    {
        StartServer();
        StartScene();
        Type("set BetManager m_TotalBetAmount 20", "set ApiHandler m_WinAmount 50", "set Roulette InnerStop 9", "click SpinButton", "wait 4");

        // Precision 3 compares to three decimal places, so float error from easing onto the stop
        // does not fail the test.
        Assert.Equal(0, WheelAngle, 3);
        Assert.Contains("[audio] Effects: PlayOneShot WheelRotate", Output);
        Assert.Contains("[audio] Effects: Stop", Output);
        Assert.Contains("[audio] Effects: PlayOneShot Win", Output);
        Assert.Equal("", Find<Roulette>("Roulette").InnerStop);
        Assert.Equal(0, BetManager.Instance.m_TotalBetAmount);
        Assert.Equal(20, BetManager.Instance.m_CoinBalance);
        Assert.True(Find<Button>("CancelTicket").interactable);
        Assert.Equal("50", Find<TextMeshProUGUI>("TotalWin").text);
        // These values are checked only here, where StartServer runs first.
        Assert.Equal(95, ApiHandler.Instance.timer);
        Assert.Equal("10:30", ApiHandler.Instance.nextDrawTime);
        Assert.Equal(new[] { "9", "0", "4" }, ApiHandler.Instance.lastDrawResults);
    }

    [Fact]
    public void Spin_is_refused_without_a_stopping_point_and_the_angle_is_set_once()
    {
        // No server and no InnerStop are set, so the click only logs the refusal and the wheel
        // stays at 0.
        StartScene();
        Type("click SpinButton", "wait 4");
        Assert.Contains("Stopping point not set", Output);
        Assert.DoesNotContain("WheelRotate", Output);
        Assert.Equal(0, WheelAngle);

        Type("call Roulette SetWheelAngle 0", "call Roulette SetWheelAngle 9");
        // Only the last call's result is checked, again to three decimal places.
        Assert.Equal(216, WheelAngle, 3);
    }

    [Fact]
    public void Spine_wheel_plays_the_target_animation_then_ends_the_draw()
    {
        StartScene();
        Type("set ApiHandler m_WinAmount 50", "set SpineWheel targetAnimation 7", "call SpineWheel PlayTargetAnimation");
        // Right after the call, the shown win is still 0 and the spin button is off until the draw
        // ends.
        Assert.Equal("0", Find<TextMeshProUGUI>("TotalWin").text);
        Assert.False(Find<Button>("SpinButton").interactable);
        Assert.Equal("7", Find<SkeletonGraphic>("SpineWheel").AnimationState.GetCurrent(0).Animation.Name);

        // Waits add up: the rotate sound must start between 0.4 and 0.6 seconds after the call,
        // and the glow, the win sound and the enabled buttons must come by 3.1 seconds.
        Type("wait 0.4");
        Assert.DoesNotContain("WheelRotate", Output);
        Type("wait 0.2");
        Assert.Contains("PlayOneShot WheelRotate", Output);
        Assert.False(GameObject.Find("WinGlow").activeSelf);

        Type("wait 2.5");
        Assert.True(GameObject.Find("WinGlow").activeSelf);
        Assert.Contains("PlayOneShot Win", Output);
        Assert.True(Find<Button>("SpinButton").interactable);
        Assert.True(Find<Button>("CancelTicket").interactable);
        Assert.Equal("50", Find<TextMeshProUGUI>("TotalWin").text);

        Type("call SpineWheel SetInitialAnim 7");
        // The initial animation is the digit with a leading D, unlike the target animation, which
        // is the bare digit.
        Assert.Equal("D7", Find<SkeletonGraphic>("SpineWheel").AnimationState.GetCurrent(0).Animation.Name);
    }

    [Theory]
    [InlineData(50, 0, "PlayOneShot Win")]
    [InlineData(0, 20, "PlayOneShot Lose")]
    [InlineData(0, 0, null)]
    public void End_of_draw_sound_follows_the_win_and_the_bets(int win, int bet, string heard)
    {
        StartScene();
        // 3.5 seconds covers the whole Spine draw, as in the timeline above.
        Type($"set ApiHandler m_WinAmount {win}", $"set BetManager m_TotalBetAmount {bet}", "call SpineWheel PlayTargetAnimation", "wait 3.5");

        Assert.Contains("[audio] Effects: Stop", Output);
        // Exactly the expected case makes a Win or Lose sound: a win plays Win, a bet without a
        // win plays Lose, and no bet and no win plays neither, while Stop is heard in every case.
        Assert.Equal(heard != null, Output.Contains("PlayOneShot Win") || Output.Contains("PlayOneShot Lose"));
        if (heard != null) Assert.Contains(heard, Output);
    }

    [Fact]
    public void Without_the_printer_bets_stay_and_the_buttons_stay_disabled()
    {
        StartScene();
        Type("set ApiHandler isPrinterEnabled false", "set BetManager m_TotalBetAmount 20", "call SpineWheel PlayTargetAnimation", "wait 3.5");

        // With the printer off, the bet of 20 is not cleared and spin stays off, yet cancel is
        // enabled.
        Assert.Equal(20, BetManager.Instance.m_TotalBetAmount);
        Assert.False(Find<Button>("SpinButton").interactable);
        Assert.True(Find<Button>("CancelTicket").interactable);
    }

    [Fact]
    public void Sounds_play_pause_mute_and_stop_and_the_manager_survives_scene_loads()
    {
        StartScene();
        SoundManager first = SoundManager.Instance;
        Type("call SoundManager PlayMusic backgroundMusic", "call SoundManager PlayMusic backgroundMusic");
        // Playing the same music twice must log exactly one Play line.
        Assert.Single(Output.Split('\n'), line => line.StartsWith("[audio] Music: Play "));
        Assert.True(Find<AudioSource>("Music").loop);

        Type("call SoundManager PauseMusic");
        Assert.False(Find<AudioSource>("Music").isPlaying);
        Type("call SoundManager UnPauseMusic");
        Assert.True(Find<AudioSource>("Music").isPlaying);

        // Muting affects only the Effects source, and one-shots still log, marked as muted.
        Type("call SoundManager MuteSound true", "call SoundManager PlayWinSound", "call SoundManager PlayButtonClickSound");
        Assert.True(Find<AudioSource>("Effects").mute);
        Assert.False(Find<AudioSource>("Music").mute);
        Assert.Contains("PlayOneShot Win (muted)", Output);
        Assert.Contains("PlayOneShot ButtonClick (muted)", Output);
        Type("wait 1");
        // An effect still plays a second later and ends only on the explicit stop.
        Assert.True(Find<AudioSource>("Effects").isPlaying);
        Type("call SoundManager StopWheelRotateSound");
        Assert.False(Find<AudioSource>("Effects").isPlaying);

        Type("click CloseButton");
        // Rebuilding the scene after the close must keep the first manager, with its music still
        // playing.
        Example.BuildScene();
        Assert.Same(first, SoundManager.Instance);
        Assert.True(Find<AudioSource>("Music").isPlaying);
    }
}
