/*
 * Checks small components one at a time: bullets, menu and scene loaders, level reset, camera
 * cycling, a trigger zone, spinning, a progress label, the cursor, a child counter and waypoint
 * gizmos. Objects come from SmallScene.Build, and Host advances time and records scene loads and
 * opened URLs. Callbacks such as OnTriggerEnter and OnDrawGizmos are delivered with SendMessage
 * rather than by physics or an editor.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>Stands in for a level object that answers LevelTrigger's messages.</summary>
public class LevelProbe : MonoBehaviour
{
    /// <summary>
    /// Per-message counts show which objects a message reached.
    /// </summary>
    public int toggles, checks;
    void ToggleLevel() => toggles++;
    void CheckLevel() => checks++;
}

public class SmallPiecesTests
{
    public SmallPiecesTests() => Fresh.Start();

    /// <summary>
    /// Vectors count as equal within 0.001 units.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual) => Assert.True((expected - actual).magnitude < 1e-3f, $"{expected} != {actual}");

    [Fact]
    public void BulletControllerKeepsItsSetRotationAndMovesDirectionTimesSpeed()
    {
        var prefab = Host.Prefab("Bullet");
        prefab.AddComponent<BulletController>().moveSpeed = 5f;
        var bullet = Object.Instantiate(prefab).GetComponent<BulletController>();
        var turn = Quaternion.Euler(0, 45, 0);
        // The direction sets the path, not the rotation: 5 units a second along +x gives (5,0,0)
        // after one second, while forward follows the 45° turn.
        bullet.SetDirection(turn, new Vector3(1, 0, 0));
        Host.Run(1f);
        Near(new Vector3(5, 0, 0), bullet.transform.position);
        Near(turn * Vector3.forward, bullet.transform.forward);
    }

    [Fact]
    public void BulletMoveFliesForwardAndIsGoneOnAnyTriggerOrAfterTwoAndAHalfSeconds()
    {
        // A 90° yaw points forward along +x, so 10 units a second reaches (10,0,0) after one
        // second.
        BulletMove Shoot() => SmallScene.Build<BulletMove>("Bullet", b => { b.moveSpeed = 10f; b.transform.rotation = Quaternion.Euler(0, 90, 0); });
        var hit = Shoot();
        var untouched = Shoot();
        Host.Run(1f);
        Near(new Vector3(10, 0, 0), untouched.transform.position);
        // Any collider ends the hit bullet by the next frame, and Unity's == null is true for
        // destroyed objects.
        hit.gameObject.SendMessage("OnTriggerEnter", new GameObject("Wall").AddComponent<BoxCollider>());
        Host.Frame();
        Assert.True(hit == null);
        // The untouched bullet is still there at 2.4 seconds and gone by 2.6.
        Host.Run(1.4f);
        Assert.True(untouched != null);
        Host.Run(0.2f);
        Assert.True(untouched == null);
    }

    [Fact]
    public void MenuSceneLoaderBringsItsMenuIntoTheSceneOnAwake()
    {
        var menu = Host.Prefab("MenuUI");
        SmallScene.Build<MenuSceneLoader>("MenuSceneLoader", m => m.menuUI = menu);
        // Instantiate names the copy after the prefab with (Clone) appended.
        Assert.NotNull(GameObject.Find("MenuUI(Clone)"));
    }

    [Fact]
    public void SceneLoadClosesThePauseMenuThenLoadsTheSceneAndLoadUrlOpensIt()
    {
        var loader = SmallScene.Build<SceneAndURLLoader>("MenuUI", l => Host.Child(l.gameObject, "PauseMenu").AddComponent<PauseMenu>());
        // Time is frozen here as a pause would leave it, and SceneLoad must restore scale 1.
        Time.timeScale = 0f;
        loader.SceneLoad("Garage");
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal("Garage", Host.LoadedScene);
        loader.LoadURL("https://example.org/help");
        Assert.Equal("https://example.org/help", Host.OpenedURL);
    }

    [Fact]
    public void LevelResetClickReloadsTheFirstScene()
    {
        // The reset must load the scene Host reports as active.
        Host.ActiveScene = "TimeAttack";
        SmallScene.Build<LevelReset>("Reset").OnPointerClick(new PointerEventData());
        Assert.Equal("TimeAttack", Host.LoadedScene);
    }

    [Fact]
    public void CameraSwitchShowsTheFirstNameThenKeepsOnlyTheNextActiveAndWrapsRound()
    {
        var cams = new[] { new GameObject("Chase"), new GameObject("Hood"), new GameObject("Top") };
        var text = new GameObject("Label").AddComponent<Text>();
        var sw = SmallScene.Build<CameraSwitch>("CameraSwitch", s => { s.objects = cams; s.text = text; });
        Assert.Equal("Chase", text.text);
        // Each call moves on one camera and leaves only that one active. Three calls from the
        // first wrap back round to it.
        sw.NextCamera();
        Assert.Equal("Hood", text.text);
        Assert.Equal(new[] { false, true, false }, System.Array.ConvertAll(cams, c => c.activeSelf));
        sw.NextCamera();
        sw.NextCamera();
        Assert.Equal("Chase", text.text);
        Assert.Equal(new[] { true, false, false }, System.Array.ConvertAll(cams, c => c.activeSelf));
    }

    [Fact]
    public void LevelTriggerSendsToggleOnEnterAndCheckOnStayUpwardsForThePlayerOnly()
    {
        var level = new GameObject("Level").AddComponent<LevelProbe>();
        var room = Host.Child(level.gameObject, "Room");
        var zone = Host.Child(room, "Zone");
        var self = zone.AddComponent<LevelProbe>();
        // The zone sits two levels under Level, with a probe on itself and none on Room.
        zone.AddComponent<LevelTrigger>();
        var player = new GameObject("Car") { tag = "Player" }.AddComponent<BoxCollider>();
        zone.SendMessage("OnTriggerEnter", new GameObject("Rock").AddComponent<BoxCollider>());
        zone.SendMessage("OnTriggerStay", new GameObject("Enemy").AddComponent<BoxCollider>());
        // Colliders not tagged Player reach nobody.
        Assert.Equal(0, level.toggles + level.checks + self.toggles + self.checks);
        zone.SendMessage("OnTriggerEnter", player);
        zone.SendMessage("OnTriggerStay", player);
        zone.SendMessage("OnTriggerStay", player);
        // Enter sends one toggle and each stay sends one check, both to the zone and to Level
        // above it.
        Assert.Equal((1, 2), (level.toggles, level.checks));
        Assert.Equal((1, 2), (self.toggles, self.checks));
    }

    [Fact]
    public void JustRotateTurnsFifteenDegreesASecondAboutZ()
    {
        var spin = SmallScene.Build<JustRotate>("Coin");
        // Two seconds at 15 degrees a second turns right 30 degrees about z, and forward stays
        // put.
        Host.Run(2f);
        Near(Quaternion.Euler(0, 0, 30) * Vector3.right, spin.transform.right);
        Near(Vector3.forward, spin.transform.forward);
    }

    [Fact]
    public void SliderValuePassShowsTheValueAsAWholePercentage()
    {
        var pass = SmallScene.Build<SliderValuePass>("Progress", p => p.gameObject.AddComponent<Text>());
        Host.Frame();
        // 0.456 is 45.6 percent and must show as 46%, not 45.
        pass.UpdateProgress(0.456f);
        Assert.Equal("46%", pass.GetComponent<Text>().text);
    }

    [Fact]
    public void TopDownSetsTheCursorWithItsHotspotAtTheTextureCentre()
    {
        var tex = new Texture2D(32, 32);
        SmallScene.Build<TopDownGameManagement>("GameManagement", t => t.cursorTexture = tex);
        Assert.Same(tex, Cursor.texture);
        // The hotspot is half of the 32 by 32 texture.
        Assert.Equal(new Vector2(16, 16), Cursor.hotspot);
    }

    [Fact]
    public void EnemyMasterCountsItsChildrenAsOfTheLastFrame()
    {
        var master = SmallScene.Build<EnemyMaster>("Enemies");
        var first = Host.Child(master.gameObject, "Enemy1");
        Host.Child(master.gameObject, "Enemy2");
        // The count lags by a frame: 0 before any frame, 2 after one, still 2 the frame after a
        // destroy, then 1.
        Assert.Equal(0, master.ChildNumber());
        Host.Frame();
        Assert.Equal(2, master.ChildNumber());
        Object.Destroy(first);
        Host.Frame();
        Assert.Equal(2, master.ChildNumber());
        Host.Frame();
        Assert.Equal(1, master.ChildNumber());
    }

    [Fact]
    public void WaypointGizmosTurnEachWaypointToTheNextAndTheLastAsTheOneBefore()
    {
        var points = new[] { new Vector3(0, 0, 0), new Vector3(10, 0, 0), new Vector3(10, 0, 10) };
        var container = SmallScene.Build<RTGWaypointsContainer>("Waypoints", c =>
        {
            foreach (var p in points) c.waypoints.Add(Host.Child(c.gameObject, "WP", p).transform);
        });
        // Each waypoint faces the next: 0 to 1 is +x and 1 to 2 is +z. The last reuses the
        // direction from the one before, also +z.
        container.gameObject.SendMessage("OnDrawGizmos");
        Near(Vector3.right, container.waypoints[0].forward);
        Near(Vector3.forward, container.waypoints[1].forward);
        Near(Vector3.forward, container.waypoints[2].forward);
    }

    [Fact]
    public void WaypointGizmosLeaveALoneWaypointAsItIs()
    {
        var turn = Quaternion.Euler(0, 30, 0);
        var container = SmallScene.Build<RTGWaypointsContainer>("Waypoints", c =>
        {
            var wp = Host.Child(c.gameObject, "WP").transform;
            wp.rotation = turn;
            c.waypoints.Add(wp);
        });
        // A single waypoint has no neighbour to face, so its 30° rotation stays.
        container.gameObject.SendMessage("OnDrawGizmos");
        Near(turn * Vector3.forward, container.waypoints[0].forward);
    }
}
