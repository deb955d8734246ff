// Jobs 16 and 17: the options popup's sound and music switches, remembered; the tutorial guide's
// steps (text, click, a step that waits for the game, the end) and its camera pans.
using Core.Camera;
using Core.Input;
using Core.Utilities;
using Doozy.Engine.Soundy;
using Doozy.Engine.UI;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class GuideTests
{
    static string OpenOptions()
    {
        // MainMenuView.OnOptionButton shows the popup.
        UIPopup popup = UIPopupManager.ShowPopup("Popup_Option", true);
        Engine.Step();
        return Commands.PathOf(popup.transform);
    }

    [Fact]
    public void MusicAndSoundOffAreRememberedAtTheNextStart()
    {
        string data = Play.NewDataFolder();
        Play.Start(data);
        AudioSource music = GameManager.instance.GetComponent<AudioSource>();
        string popup = OpenOptions();
        Assert.False(music.mute);

        Assert.StartsWith("clicked", Commands.Click(popup + "/Music"));
        Assert.StartsWith("clicked", Commands.Click(popup + "/Sound"));
        Assert.True(music.mute);
        Assert.True(SoundyManager.AllSoundsMuted);
        Assert.True(Commands.Find(popup + "/Music/Off").activeSelf);

        Play.Start(data);
        Assert.True(GameManager.instance.GetComponent<AudioSource>().mute);
        Assert.True(SoundyManager.AllSoundsMuted);
        popup = OpenOptions();
        Assert.False(Commands.Find(popup + "/Music").GetComponent<UIToggle>().IsOn);

        // Sound on again unmutes through Soundy; music stays off.
        Assert.StartsWith("clicked", Commands.Click(popup + "/Sound"));
        Assert.False(SoundyManager.AllSoundsMuted);
        Assert.True(GameManager.instance.GetComponent<AudioSource>().mute);
        Assert.Equal(1, PlayerPrefs.GetInt("soundConfig", -1));
        Assert.Equal(0, PlayerPrefs.GetInt("musicConfig", -1));
    }

    static int Step
    {
        get { return GameDataManager.instance.Domain.guideStepId; }
        set { GameDataManager.instance.Domain.guideStepId = value; }
    }

    [Fact]
    public void FreshSaveRunsTheGuideStepByStep()
    {
        Play.Start(Play.NewDataFolder());
        Engine.Run(0.5f);
        Assert.Contains("Welcome, boss!", Play.Screen());
        Assert.Equal(0, Step);

        // A click moves on; step 1 waits until a car has parked.
        Assert.StartsWith("clicked", Commands.Click("MasterCanvas/Guide"));
        Engine.Step();
        Assert.Equal(1, Step);
        Assert.Contains(TextManager.instance.getString("text_300177"), Play.Screen());
        for (int frame = 0; frame < 3000 && Step == 1; frame++)
            Engine.Step();
        Assert.Equal(2, Step);
    }

    [Fact]
    public void ForcedGuideEndsAndUnlockGuideEndsWhenFacility2IsUnlocked()
    {
        Play.Start(Play.NewDataFolder());
        Step = 34;
        Engine.Run(0.5f);
        Assert.Contains(TextManager.instance.getString("text_300210"), Play.Screen());

        // After the last forced step the guide hides and waits for the money to buy facility 2.
        Assert.StartsWith("clicked", Commands.Click("MasterCanvas/Guide"));
        Engine.Step();
        Assert.Equal(-1, Step);
        Assert.True(Commands.Find("MasterCanvas/Guide").GetComponent<UIView>().IsHidden);

        GameDataManager.instance.AddMoney(System.Numerics.BigInteger.Parse(GameConfigManager.instance.GetFacilityById(2).newCost));
        Engine.Run(0.5f);
        Assert.Equal(101, Step);
        Assert.Contains(TextManager.instance.getString("text_300211"), Play.Screen());

        // The guide opens the management panel and buys facility 2 there; the guide ends once the
        // camera has panned to it.
        Assert.StartsWith("clicked", Commands.Click("MasterCanvas/Guide"));
        Engine.Step();
        Assert.StartsWith("clicked", Commands.Click("MasterCanvas/Guide"));
        Engine.Step();
        Assert.Equal(103, Step);
        // Step 103 points at facility 2's buy button (registered as the panel showed its tab); once
        // the finger is there, a click on the guide clicks the button.
        Engine.Run(2);
        Assert.Same(Commands.Find("MasterCanvas/ManagementPanel/Facility/Scroll View/Viewport/Content/Unlock_2/Button"), GuideManager.instance.FingerGoDic[103]);
        Assert.StartsWith("clicked", Commands.Click("MasterCanvas/Guide"));
        for (int frame = 0; frame < 600 && Step != -2; frame++)
            Engine.Step();
        Assert.Equal(-2, Step);
        Assert.False(GameDataManager.instance.GetFacilityById(2).isLock);
    }

    [Fact]
    public void InputIsHeldWhileTheCameraPansToTheStepsMarker()
    {
        Play.Start(Play.NewDataFolder());
        CameraRig rig = Object.FindObjectOfType<CameraRig>();
        Step = 11;
        Engine.Step();
        Engine.Step();
        GameObject marker = GuideManager.instance.LookAt;
        Assert.Equal("Facility_1", marker.transform.parent.name);
        Assert.True(marker.activeSelf);
        Assert.False(InputController.instance.enabled);

        for (int frame = 0; frame < 600 && !InputController.instance.enabled; frame++)
            Engine.Step();
        Assert.True(InputController.instance.enabled);
        Assert.True(Vector3.Angle(marker.transform.position - rig.transform.position, rig.transform.forward) < 1f);
    }

    // World 2: a pan a message asks for waits its delay, also after an earlier pan there.
    [Fact]
    public void PansInWorldTwoWaitTheirDelayEachTime()
    {
        Play.StartWorldTwo();
        CameraRig rig = Object.FindObjectOfType<CameraRig>();
        foreach (int facility in new[] { 2, 3 })
        {
            Engine.Run(3);
            Vector3 look = rig.lookPosition;
            Doozy.Engine.Message.Send(new GuideManager.CustomMessage(CameraState.Run, facility, 1));
            Engine.Run(0.5f);
            Assert.True(Vector3.Distance(look, rig.lookPosition) < 1f);     // not yet on its way
            Assert.True(InputController.instance.enabled);
            for (int frame = 0; frame < 600 && GuideManager.instance.cameraState != CameraState.Stop; frame++)
                Engine.Step();
            Assert.True(Vector3.Distance(look, rig.lookPosition) > 5f);
        }
    }
}
