using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests : GameTest
{
    [Fact]
    public void LevelStartsWithItsModeTowersHudAndATip()
    {
        var s = LevelScene.Start(setup: l => LANROREX_SavedVariables.EnableTowerCurPlayer("SpiderV1"));
        Assert.True(s.spawn.gameObject.activeSelf);
        Assert.False(s.spawnBigWave.gameObject.activeSelf);
        Assert.False(s.bigWaveOnly.activeSelf);
        Assert.Equal(200, ResourceManager.GetResourceVal());
        Assert.Contains(s.platform.towerAvaiList, t => t.ID == 3);
        Assert.True(BuildManager.IsTowerAvailable(s.spider.gameObject));
        Assert.Equal(new[] { "TowerArrow", "TowerCanon", "TowerBlock", "SpiderV1" }, s.towerButtons.towerButtons.Select(b => b.spriteIcon.spriteName));
        Assert.False(s.towerButtons.gameObject.activeSelf);
        Assert.False(LANROREX_Loading.instance.goPanel.activeSelf);
        Assert.Equal("Menu", AudioManager.currentMusic);
        Assert.True(s.hud.gameObject.activeSelf);
        Assert.True(s.preview.gameObject.activeSelf);
        Assert.True(s.messages.goMessageOK.activeInHierarchy);
        Assert.Equal("Tip", s.messages.lblMessageOKTitle.text);
        Assert.Equal("Tip 2", s.messages.lblMessageOKText.text);
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(1, PlayerPrefs.GetInt("Player_0_iCurTip", -1));
        s.Ok();
        Assert.Equal(1, Time.timeScale);
        Assert.False(s.messages.goPanel.activeSelf);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void AWaveIsFoughtToItsEnd()
    {
        var s = LevelScene.Start(setup: l =>
        {
            l.Preplace(l.arrow, new Vector3(0, 0, 2));
            var tough = l.Sub(l.creep, 1);
            tough.overrideHP = 100; tough.delay = 3;
            l.spawn.waves[0] = LevelScene.Wave(10, l.Sub(l.creep, 2, 1.5f), tough);
        });
        s.Ok();
        UICamera.Click(s.hud.goBtnSpawn);
        Assert.False(s.preview.panel.activeSelf);
        Assert.True(s.hud.goBlackBand.activeSelf);
        Assert.False(s.hud.goBtnSpawn.activeSelf);
        Assert.Equal(s.cameraControl.trsfCameraSpawnPosition.position, s.mainCamera.transform.position);
        Assert.Equal("Wave", AudioManager.currentMusic);
        RunUntil(() => s.spawn.waves[0].cleared);
        Host.Step(Host.FrameTime);
        Assert.Equal(4, Object.FindObjectOfType<AI_CreepDetector>().capsCollider.radius);
        Assert.Equal("210", s.hud.rscItems[0].label.text);
        Assert.Equal("210", s.coins.lbl.text);
        Assert.Equal("19", s.hud.lbLife.text);
        Assert.Equal(1, s.end.ps.playCount);
        Assert.Equal(2 * 2 + 10, ScoreManager.GetPlayerScore());
        Assert.Equal(2, ScoreManager.GetTotalCreepKill());
        Assert.Equal(0, LANROREX_GameStateRecorder.GetWaveId());
        Assert.True(s.hud.goBtnSpawn.activeSelf);
        Assert.Equal("Wave 2/3", s.hud.lbWave.text);
        Assert.True(s.preview.panel.activeSelf);
        Assert.Empty(Host.Errors);
    }
}
