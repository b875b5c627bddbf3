/*
 * Checks how Sound plays music and effects once the menu has booted. It covers PlaySAM routing,
 * the cross-fade between tracks, and the effect-source pool read by reflection from
 * m_effectSounds. It also covers how normal mute, ad mute, fades and the clip cache interact.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class SoundTests
{
    static AudioSource[] Effects => TestGame.Get<AudioSource[]>(Sound.Instance, "m_effectSounds");
    static string[] Playing => Effects.Where(a => a.isPlaying).Select(a => a.clip.name).OrderBy(n => n).ToArray();

    [Fact]
    public void PlaySamPlaysMusicWithFadeAndCapsEffects()
    {
        MenuTests.Boot();
        var music = MenuTests.Music;
        EngineHost.Step(2);
        Assert.Equal(("bgm_menu", 1f, true), (music.clip.name, music.volume, music.isPlaying));
        FunctionScript.PlaySAM(28);
        EngineHost.RunFor(1f);
        Assert.Equal(("bgm_menu", 1f), (music.clip.name, music.volume));

        // 29 fades bgm_menu down over about two seconds, swaps in bgm_battle, and fades it back up
        // to 1 by about 4.2 s.
        FunctionScript.PlaySAM(29);
        EngineHost.RunFor(1f);
        Assert.Equal("bgm_menu", music.clip.name);
        Assert.InRange(music.volume, 0.05f, 0.95f);
        EngineHost.RunFor(1.2f);
        Assert.Equal("bgm_battle", music.clip.name);
        Assert.True(music.isPlaying && music.volume < 0.5f);
        EngineHost.RunFor(2f);
        Assert.Equal(1f, music.volume);

        // Five clicks sound only three times and heal plays alongside them; -1 plays nothing, and
        // a further PlaySfx returns null while these still play.
        for (int i = 0; i < 5; i++) FunctionScript.PlaySAM(1);
        FunctionScript.PlaySAM(TSAMState.Heal);
        FunctionScript.PlaySAM(-1);
        EngineHost.Step();
        Assert.Equal(new[] { "sfx_heal", "ui_click", "ui_click", "ui_click" }, Playing);
        Assert.Null(Sound.Instance.PlaySfx("ui_open"));
        EngineHost.RunFor(1.1f);
        Assert.Empty(Playing);
        // Once all have stopped, sources are handed out from the end down: Effects[3] first, then
        // Effects[2] with a random pitch in 0.9–1.1, then Effects[1], where a 0.5 argument gives
        // pitch 1.5.
        Assert.Same(Effects[3], Sound.Instance.PlaySfx("ui_open"));
        Assert.Same(Effects[2], Sound.Instance.PlaySfx("ui_open", true));
        Assert.InRange(Effects[2].pitch, 0.9f, 1.1f);
        Sound.Instance.PlaySfx("ui_open", 0.5f);
        Assert.Equal(1.5f, Effects[1].pitch);
    }

    [Fact]
    public void MuteFadeAndBufferRules()
    {
        MenuTests.Boot();
        var s = Sound.Instance;
        var music = MenuTests.Music;
        EngineHost.Step(2);
        s.SFXVolume = 0.5f;
        s.SetNormalMute(true);
        Assert.True(Effects.All(a => a.volume == 0) && music.volume == 0);
        // Clearing ad mute does not lift normal mute; new effects, track changes and fades all
        // stay at 0 until SetNormalMute(false) restores 0.5 and 1.
        s.SetAdMute(false);
        Assert.Equal(0f, music.volume);
        Assert.Equal(0f, s.PlaySfx("ui_click").volume);
        s.PlaySfx("ui_open", 0.5f);
        Assert.All(Effects.Where(a => a.isPlaying), a => Assert.Equal(0f, a.volume));
        FunctionScript.PlaySAM(29);
        EngineHost.RunFor(4.5f);
        Assert.Equal(("bgm_battle", 0f), (music.clip.name, music.volume));
        s.FadeMusic(true);
        s.MusicVolume = 1;
        EngineHost.RunFor(0.6f);
        Assert.Equal(0f, music.volume);
        s.SetNormalMute(false);
        Assert.True(Effects.All(a => a.volume == 0.5f) && music.volume == 1f);

        s.SetAdMute(true);
        Assert.True(Effects.All(a => a.volume == 0) && music.volume == 0);
        Assert.Equal(0f, s.PlaySfx("ui_click").volume);
        s.SetAdMute(false);
        Assert.Equal(1f, music.volume);
        Assert.Equal(0.5f, s.PlaySfx("ui_click").volume);

        // With timeScale at 0 the fades still finish within 0.6 s, so they do not run on scaled
        // time.
        Time.timeScale = 0;
        s.FadeMusic(false);
        EngineHost.RunFor(0.6f);
        Assert.Equal(0f, music.volume);
        s.FadeMusic(true);
        EngineHost.RunFor(0.6f);
        Assert.Equal(1f, music.volume);

        // loadedSFX caches clips by name; ClearBuffer empties it, and StopBgMusic also clears the
        // music clip.
        var buffer = TestGame.Get<Dictionary<string, AudioClip>>(s, "loadedSFX");
        Assert.Contains("ui_click", buffer.Keys);
        s.ClearBuffer();
        Assert.Empty(buffer);
        s.StopBgMusic();
        Assert.False(music.isPlaying);
        Assert.Null(music.clip);
    }
}
