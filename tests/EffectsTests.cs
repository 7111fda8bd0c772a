/*
 * Checks the camera's picture effects in the hunt scene: the high-resolution background shot,
 * screenshot files written under the data folder, and hiding the weapons for screenshots. It also
 * checks the blinking highlight on the licence hint and three small helpers: a target particle, a
 * switcher of path times and points placed around a target. The tests advance whole frames of
 * 0.02, 0.25 or 0.3 s and check the state after them.
 */
using System.IO;
using UnityEngine;
using ObleRex.Shooter.Effects;
using Xunit;

public class EffectsTests : GameTest
{
    [Fact]
    public void Screenshots()
    {
        StartHunt();
        var cam = Find<Camera>("Main Camera");
        var bg = cam.GetComponent<TakeScreensShotBakground>();
        // Clearing the texture lets the assertion below prove that a new one was made.
        bg.imageBackGroundImage.texture = null;
        bg.takeHiResShot = true;
        // One frame takes the shot. The camera is turned off and the flag reset, and a texture of
        // the camera's pixel size goes into the image. The camera's target texture and the active
        // render texture are left null.
        Engine.RunFrame(0.02f);
        Assert.False(cam.enabled);
        Assert.False(bg.takeHiResShot);
        var tex = Assert.IsType<Texture2D>(bg.imageBackGroundImage.texture);
        Assert.Equal((cam.pixelWidth, cam.pixelHeight), (tex.width, tex.height));
        Assert.Null(cam.targetTexture);
        Assert.Null(RenderTexture.active);

        // folder is also Application.dataPath, so the files land in this test's own temp folder.
        var dir = Path.Combine(folder, "screenshots");
        Directory.CreateDirectory(dir); // as the host does
        bg.TakeScreenShot();
        Engine.RunFrame(0.02f);
        var png = File.ReadAllBytes(Assert.Single(Directory.GetFiles(dir, "screen_2208x1242_*.png")));
        // The file must begin like a PNG and carry the requested size in its header.
        Assert.Equal(new byte[] { 137, 80, 78, 71 }, png[..4]);
        Assert.Equal(new byte[] { 0, 0, 8, 0xA0, 0, 0, 4, 0xDA }, png[16..24]); // IHDR width 2208, height 1242

        // Each PrintScreen message writes the next numbered file, starting at 1.
        cam.SendMessage("PrintScreen");
        cam.SendMessage("PrintScreen");
        Assert.True(File.Exists(Path.Combine(dir, "Screenshot_1.png")));
        Assert.True(File.Exists(Path.Combine(dir, "Screenshot_2.png")));

        var shot = cam.GetComponent<ObleRex.Shooter.Utils.ScreenShot>();
        var weapons = shot.goWeapons;
        // Turning stateWeapons off hides both weapon objects after one frame.
        shot.stateWeapons = false;
        Engine.RunFrame(0.02f);
        Assert.False(weapons[0].activeSelf || weapons[1].activeSelf);
        weapons[0].SetActive(true); // only a change of stateWeapons acts
        Engine.RunFrame(0.02f);
        Assert.True(weapons[0].activeSelf);
        shot.stateWeapons = true;
        Engine.RunFrame(0.02f);
        Assert.True(weapons[0].activeSelf && weapons[1].activeSelf);
    }

    [Fact]
    public void BlinkingHighlight()
    {
        StartHunt(); // the HUD shows: the hint starts blinking, 0.02 s in
        var b = Find<Blinking>("LicenseHint");
        var d = b.blinkingData[0];
        var mat = d.blinkingMaterials[0];
        // While blinking, the renderer shows the blinking material. Its alpha is 0.04 after the
        // first 0.02 s, and its colour keeps bufferColor's red, green and blue.
        Assert.Same(mat, d.renderer.sharedMaterials[0]);
        Assert.True(Blinking.isEnabled);
        Assert.Equal(0.04f, mat.color.a, 3);
        Assert.Equal((d.bufferColor.r, d.bufferColor.g, d.bufferColor.b), (mat.color.r, mat.color.g, mat.color.b));
        // Frames of 0.3 s sample the alpha at 0.32, 0.62, 0.92 and 1.22 s, then at 1.52 and 1.82
        // s, which are 0.30 and 0.60 s into the restarted loop.
        foreach (var a in new[] { 0.64f, 0.76f, 0.16f, 0f, 0.6f, 0.8f }) // loop restarts after 1.22 s
        {
            Engine.RunFrame(0.3f);
            Assert.Equal(a, mat.color.a, 3);
        }
        Engine.Run(3, 0.3f); // 4.82 s
        // The blinking material stays until 4.82 s. By 5.12 s the component has turned itself off,
        // cleared the static flag and put the original material back.
        Assert.Same(mat, d.renderer.sharedMaterials[0]);
        Engine.RunFrame(0.3f);
        Assert.False(b.enabled);
        Assert.False(Blinking.isEnabled);
        Assert.Same(d.originalMaterials[0], d.renderer.sharedMaterials[0]);
    }

    [Fact]
    public void Helpers()
    {
        StartHunt();
        // Once the hunt starts, the target's particle object is active and the component itself is
        // disabled.
        var target = Find<ParticleTargetUI>("Target");
        Assert.True(target.goParticle.activeSelf);
        Assert.False(target.enabled);

        var paths = new GameObject("P").AddComponent<ChangepathPoints>();
        // Two entries whose timePath is 1 s and 2 s. Only the current entry's currentTimePath
        // grows, and both read 0 right after a switch.
        var dp = paths.dataPoint = new[] { new ChangepathPoints.DataPoint { timePath = 1 }, new ChangepathPoints.DataPoint { timePath = 2 } };
        Engine.Run(1.25f, 0.25f); // past 1 s: on to the second entry
        Assert.Equal((0f, 0f), (dp[0].currentTimePath, dp[1].currentTimePath));
        Engine.RunFrame(0.25f);
        Assert.Equal((0f, 0.25f), (dp[0].currentTimePath, dp[1].currentTimePath));
        Engine.Run(2, 0.25f); // past 2 s: back to the first
        // One frame later the first entry counts again from 0.25 and the second is back at 0.
        Engine.RunFrame(0.25f);
        Assert.Equal((0.25f, 0f), (dp[0].currentTimePath, dp[1].currentTimePath));

        var dir = new GameObject("D").AddComponent<TestDirection>();
        Transform T(string n) => new GameObject(n).transform;
        // The TestDirection object stays at the origin. A must lie on the line from it through the
        // target, with B and C 5 units to either side along z.
        dir.target = T("T");
        dir.target.position = new Vector3(9, 0, 0);
        (dir.pointA, dir.pointB, dir.pointC) = (T("A"), T("B"), T("C"));
        Engine.RunFrame(0.02f);
        Assert.Equal(new Vector3(21, 0, 0), dir.pointA.position); // 9 + 12 beyond the target
        Assert.Equal(new Vector3(21, 0, 5), dir.pointB.position);
        Assert.Equal(new Vector3(21, 0, -5), dir.pointC.position);
    }
}
