/*
 * Runs the game from start to finish through its command host, one new Host per Run, each on a
 * data folder. The host is given newline-separated commands such as frames, set, send, get, move,
 * collide, trigger, video and show, and the tests assert on the console text it prints. The tests
 * expect "get A B c" to print a line "A.B.c = value", which Got, Num and Position read back.
 * Console redirection and the Engine's static object list are shared by the whole process, and
 * parallel test execution is turned off for the assembly.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test types commands into the start, on the scene it builds.</summary>
public class GameTests
{
    /// <summary>
    /// Common opening for the police tests. After 130 frames a crime of 40 is reported, which
    /// CrimeRaisesTheWantedLevelAndSendsPolice shows gives wanted level 3 and two police cars. The
    /// player's Life of 100000 keeps the shooting from killing the player; at the default Life,
    /// OfficerLeavesTheCarChasesAndShoots sees it reach 0.
    /// </summary>
    const string Police = "frames 130\nset Player Pedestrian Life 100000\nsend CrimeRate checkCrime 40\n";

    /// <summary>Runs the commands on a new scene and returns what they print; a script's exception fails.</summary>
    static string Run(string commands, string dataFolder = null, Action<Host> during = null)
    {
        // Standard output and standard error go to writers for the whole session and are restored
        // in finally, so a failing command cannot leave the console redirected for later tests.
        // When no data folder is given, a new temporary one is used, so the run starts with no
        // saved data; reusing a folder in a second Run shows what was saved. The during callback
        // runs inside the redirection, so whatever it types is captured too.
        var (stdout, stderr) = (Console.Out, Console.Error);
        var (output, log) = (new StringWriter(), new StringWriter());
        Console.SetOut(output);
        Console.SetError(log);
        try
        {
            var host = new Host(dataFolder ?? Directory.CreateTempSubdirectory().FullName);
            Type(host, commands);
            during?.Invoke(host);
        }
        finally
        {
            Console.SetOut(stdout);
            Console.SetError(stderr);
        }
        // Script exceptions reach standard error through Debug.LogException, so any logged text
        // containing "Exception" fails the test even when every command ran.
        Assert.DoesNotContain("Exception", log.ToString());
        return output.ToString();
    }

    static void Type(Host host, string commands)
    {
        // Lines go to the host as they are, empty ones included, so a leading "\n" after an empty
        // test input sends it a blank line.
        foreach (var line in commands.Split('\n'))
            host.Run(line);
    }

    /// <summary>What `get` printed for the member, in order.</summary>
    static string[] Got(string output, string member) =>
        Regex.Matches(output, "^" + Regex.Escape(member) + " = (.*?)\r?$", RegexOptions.Multiline).Select(m => m.Groups[1].Value).ToArray();

    /// <summary>
    /// Num and Position read the index-th value Got matched and throw, failing the test, if the
    /// member was printed fewer times. Got escapes the member because dotted paths and names like
    /// PoliceCar(Clone) would otherwise be regex syntax. Its lazy capture with an optional \r keeps
    /// Windows line endings out of the value.
    /// </summary>
    static float Num(string output, string member, int index = 0) => float.Parse(Got(output, member)[index], CultureInfo.InvariantCulture);

    static Vector3 Position(string output, string member, int index = 0)
    {
        // Parses the "(x, y, z)" text that Vector3.ToString writes with two decimals in the
        // invariant culture: "(-50.00, 0.00, 0.00)" becomes (-50, 0, 0).
        var p = Got(output, member)[index].Trim('(', ')').Split(", ").Select(c => float.Parse(c, CultureInfo.InvariantCulture)).ToArray();
        return new Vector3(p[0], p[1], p[2]);
    }

    /// <summary>
    /// After one frame the chart's texts are filled in but still hidden, and the fifth meal
    /// button's image holds the meal_5 sprite.
    /// </summary>
    [Fact]
    public void MealChartButtonsAreFilledFromMealStatic()
    {
        var output = Run("frames 1\nshow\nget Meal5 Image sprite");
        Assert.Contains("Meal0Price:  $ 100 (hidden)", output);
        Assert.Contains("Meal3Name: HOT DOG (hidden)", output);
        Assert.Contains("Meal5Calorie: 100 (hidden)", output);
        Assert.Equal("meal_5", Got(output, "Meal5.Image.sprite")[0]);
    }

    /// <summary>
    /// Each case runs exactly 60 frames, one second at the stub's 60 frames per second, so life
    /// falls by the per-second rate. Running forward costs 2, walking forward 1, standing 0.4, and
    /// 0.5 with lastRealVehicle set to Car. Running without moving forward costs the same 0.4 as
    /// standing. The Stamina text shows the integer part, so 99.6 shows as 99.
    /// </summary>
    [Theory]
    [InlineData("", 0.4f)]
    [InlineData("set Managers MainManager lastRealVehicle Car", 0.5f)]
    [InlineData("set Player Pedestrian actionForward true", 1f)]
    [InlineData("set Player Pedestrian actionRun true\nset Player Pedestrian actionForward true", 2f)]
    [InlineData("set Player Pedestrian actionRun true", 0.4f)]
    public void StaminaDrainsByMovement(string input, float perSecond)
    {
        var output = Run(input + "\nframes 60\nget Health Health currentLife\nshow");
        Assert.Equal(100 - perSecond, Num(output, "Health.Health.currentLife"), 3);
        Assert.Contains("Stamina: " + (int)Num(output, "Health.Health.currentLife"), output);
    }

    /// <summary>
    /// Damage of 10 is set once, then the idle 0.4 per second drains over 61 frames (one before,
    /// sixty after): 100 - 10 - 0.4 × 61/60 ≈ 89.593. Damage counted on more than one frame would
    /// give a lower value.
    /// </summary>
    [Fact]
    public void DamageIsTakenOnce()
    {
        var output = Run("frames 1\nset Health Health damage 10\nframes 60\nget Health Health currentLife");
        Assert.Equal(100 - 10 - 0.4f * 61 / 60, Num(output, "Health.Health.currentLife"), 3);
    }

    /// <summary>
    /// A life of 0.01 loses about 0.0067 per frame at 0.4 per second, so two frames take it past
    /// zero, and the read of 0 shows it stays at zero. One animation name is read after 2 frames
    /// and another 40 frames later. With the chart open the close button stays hidden, the officer
    /// reads not alive, and the police car's canMove is false.
    /// </summary>
    [Fact]
    public void StaminaOutOpensTheMealChartAndPausesPolice()
    {
        var output = Run(Police + "set Health Health currentLife 0.01\nframes 2\nget Player Pedestrian actualAnimationName\n" +
            "frames 40\nget Player Pedestrian actualAnimationName\nget Player Pedestrian pedState\nget MealChartPanel GameObject activeSelf\n" +
            "get CloseButton GameObject activeSelf\nget Officer EnemyController alive\nget PoliceCar(Clone) CarMotor policeCarData.canMove\nget Health Health currentLife");
        Assert.Equal(new[] { "Exhausted_Anim_01", "Exhausted_Anim_02" }, Got(output, "Player.Pedestrian.actualAnimationName"));
        Assert.Equal("energy", Got(output, "Player.Pedestrian.pedState")[0]);
        Assert.Equal("True", Got(output, "MealChartPanel.GameObject.activeSelf")[0]);
        Assert.Equal("False", Got(output, "CloseButton.GameObject.activeSelf")[0]);
        Assert.Equal("False", Got(output, "Officer.EnemyController.alive")[0]);
        Assert.Equal("False", Got(output, "PoliceCar(Clone).CarMotor.policeCarData.canMove")[0]);
        Assert.Equal(0, Num(output, "Health.Health.currentLife"));
    }

    /// <summary>
    /// Exactly one of the three panels ends up active. With no video on offer, BURGER opens the
    /// final deal and PIZZA the rate-us panel; with a video, PIZZA opens the video panel. Every
    /// choice plays the Click one-shot.
    /// </summary>
    [Theory]
    [InlineData("BURGER", "no", "FinalDealPanel")]
    [InlineData("PIZZA", "yes", "VideoAdPanel")]
    [InlineData("PIZZA", "no", "RateUsPanel")]
    public void ChoosingAMealOpensTheDealOrAnOffer(string meal, string video, string panel)
    {
        var output = Run($"video {video}\nframes 1\nset Health Health currentLife 50\nsend Health GetHealth {meal}\n" +
            "get FinalDealPanel GameObject activeSelf\nget VideoAdPanel GameObject activeSelf\nget RateUsPanel GameObject activeSelf\nget Managers AudioSource lastOneShot");
        foreach (var name in new[] { "FinalDealPanel", "VideoAdPanel", "RateUsPanel" })
            Assert.Equal((name == panel).ToString(), Got(output, name + ".GameObject.activeSelf")[0]);
        Assert.Equal("Click", Got(output, "Managers.AudioSource.lastOneShot")[0]);
    }

    /// <summary>
    /// Starting from the 0 that two frames of drain leave, BURGER with FinalDeal sets life to 80,
    /// plays the food sound, closes the chart and makes the officer alive again. Cash drops to 0,
    /// and a second Run on the same data folder still shows $ 0, so the spend was saved. The ped
    /// state reads energy after 130 frames and idle 10 frames later.
    /// </summary>
    [Fact]
    public void BuyingAMealRestoresStaminaTakesAndSavesCashAndResumesPolice()
    {
        var data = Directory.CreateTempSubdirectory().FullName;
        var output = Run(Police + "set Health Health currentLife 0.01\nframes 2\nsend Health GetHealth BURGER\nsend Health FinalDeal\n" +
            "get Health Health currentLife\nget FoodSound AudioSource isPlaying\nget MealChartPanel GameObject activeSelf\nget Officer EnemyController alive\n" +
            "show\nframes 130\nget Player Pedestrian pedState\nframes 10\nget Player Pedestrian pedState\nget Player Pedestrian actualAnimationName\n" +
            "send Health closeBttnStat\nget CloseButton GameObject activeSelf", data);
        Assert.Equal(80, Num(output, "Health.Health.currentLife"));
        Assert.Equal(new[] { "True", "False", "True" }, new[] { "FoodSound.AudioSource.isPlaying", "MealChartPanel.GameObject.activeSelf", "Officer.EnemyController.alive" }.Select(m => Got(output, m)[0]));
        Assert.Contains("Cash: $ 0", output);
        Assert.Equal(new[] { "energy", "idle" }, Got(output, "Player.Pedestrian.pedState"));
        Assert.Equal("Feelin_Energetic", Got(output, "Player.Pedestrian.actualAnimationName")[0]);
        Assert.Equal("True", Got(output, "CloseButton.GameObject.activeSelf")[0]);
        Assert.Contains("Cash: $ 0", Run("frames 1\nshow", data));
    }

    /// <summary>
    /// CAKE is not a known meal, so life stays at 50. PIZZA, then the unknown TOCO, then FinalDeal
    /// reaches 100 and no more, and getLifeFull lifts 3 to 100. Cash ends at 500.
    /// </summary>
    [Fact]
    public void MealEnergyIsCappedAtHundredAndAnUnknownMealAddsNone()
    {
        var output = Run("frames 1\nset Health Health currentLife 50\nsend Health GetHealth CAKE\nsend Health FinalDeal\nget Health Health currentLife\n" +
            "send Health GetHealth PIZZA\nsend Health GetHealth TOCO\nsend Health FinalDeal\nget Health Health currentLife\n" +
            "set Health Health currentLife 3\nsend Health getLifeFull\nget Health Health currentLife\nshow");
        Assert.Equal(new[] { "50", "100", "100" }, Got(output, "Health.Health.currentLife"));
        Assert.Contains("Cash: $ 500", output);
    }

    [Fact]
    public void WeaponButtonShowsPriceAndAmmo()
    {
        var output = Run("frames 1\nshow\nget WeaponButton Image sprite");
        Assert.Contains("WeaponPrice: $ 1500", output);
        Assert.Contains("WeaponQuantity: 30 Rifle", output);
        Assert.Equal("rifle", Got(output, "WeaponButton.Image.sprite")[0]);
    }

    /// <summary>
    /// The crime of 200 is sent as 40 then 160; the other cases use one call. A crime of 5 leaves
    /// the wanted text empty and hidden and sends no car, while 40 and 200 both give level 3 and
    /// two cars. Replace drops \r so that the expected "\n" after the level also matches on
    /// Windows.
    /// </summary>
    [Theory]
    [InlineData(5, "", 0)]
    [InlineData(40, "3", 2)]
    [InlineData(200, "3", 2)]
    public void CrimeRaisesTheWantedLevelAndSendsPolice(int crime, string wanted, int cars)
    {
        var first = crime == 200 ? "send CrimeRate checkCrime 40\n" : "";
        var output = Run($"frames 130\n{first}send CrimeRate checkCrime {crime - (first == "" ? 0 : 40)}\nshow\nget CrimeRate CrimeRate policeCar\n" +
            "get PoliceCar(Clone) Transform position\nget Officer Transform parent\nget Officer EnemyController crimeRate");
        Assert.Contains("WantedLevel: " + wanted + (wanted == "" ? " (hidden)" : "\n"), output.Replace("\r", ""));
        Assert.Equal(cars, Num(output, "CrimeRate.CrimeRate.policeCar"));
        if (cars > 0)
        {
            // The first car spawns at (0, 0, 40), and an officer is parented to it with the
            // CrimeRate object as its crimeRate.
            Assert.Equal("(0.00, 0.00, 40.00)", Got(output, "PoliceCar(Clone).Transform.position")[0]);
            Assert.Equal(new[] { "PoliceCar(Clone)", "CrimeRate" }, new[] { Got(output, "Officer.Transform.parent")[0], Got(output, "Officer.EnemyController.crimeRate")[0] });
        }
    }

    /// <summary>
    /// With the player at (0, 0, 20), the point (0, 0, 40) is only 20 away, while (-50, 0, 0) is
    /// √(50² + 20²) ≈ 53.9 away. The car spawning at the second point means the minimum distance is
    /// more than 20.
    /// </summary>
    [Fact]
    public void PoliceSpawnAtTheNearestPointFartherThanTheMinimum()
    {
        var output = Run("frames 130\nmove Player 0 0 20\nsend CrimeRate checkCrime 40\nget PoliceCar(Clone) Transform position");
        Assert.Equal("(-50.00, 0.00, 0.00)", Got(output, "PoliceCar(Clone).Transform.position")[0]);
    }

    /// <summary>
    /// After 200 frames the officer's animator is in OutLeft_Car, and the CrimeRate gotNear value
    /// is read. Sixty frames later the officer has no parent and its NavMeshAgent is enabled.
    /// Another 300 frames of fire bring the default player's Life to 0.
    /// </summary>
    [Fact]
    public void OfficerLeavesTheCarChasesAndShoots()
    {
        var output = Run("frames 130\nsend CrimeRate checkCrime 40\nframes 200\nget Officer Animator state\nget CrimeRate CrimeRate gotNear\n" +
            "frames 60\nget Officer Transform parent\nget Officer NavMeshAgent enabled\nframes 300\nget Player Pedestrian Life\nget Player Pedestrian alive");
        Assert.Equal("OutLeft_Car", Got(output, "Officer.Animator.state")[0]);
        Assert.Equal(new[] { "null", "True" }, new[] { Got(output, "Officer.Transform.parent")[0], Got(output, "Officer.NavMeshAgent.enabled")[0] });
        Assert.Equal(0, Num(output, "Player.Pedestrian.Life"));
        Assert.Equal("False", Got(output, "Player.Pedestrian.alive")[0]);
    }

    /// <summary>
    /// With lastRealVehicle set to Car, the shots hit the car. bulletHitCount rises, the CarHealth
    /// object sits under Car, the shown health is 10 - hits + 1 (3 hits show 8), and the player's
    /// Life stays at 100000.
    /// </summary>
    [Fact]
    public void OfficersShootTheCarThePlayerDrives()
    {
        var output = Run(Police + "set Managers MainManager lastRealVehicle Car\nframes 560\nget Car RealVehicle bulletHitCount\nget CarHealth Transform parent\nshow\nget Player Pedestrian Life");
        var hits = Num(output, "Car.RealVehicle.bulletHitCount");
        Assert.True(hits > 0);
        Assert.Equal("Car", Got(output, "CarHealth.Transform.parent")[0]);
        Assert.Contains("CarHealthText: " + (10 - hits + 1), output);
        Assert.Equal(100000, Num(output, "Player.Pedestrian.Life"));
    }

    /// <summary>
    /// Life is read three times: after 500 frames of fire, after DelayShoot and 115 frames, and
    /// after PauseAi false, a move to z -20 and 120 frames. All three reads must match, so neither
    /// window adds damage. The officer's z must then fall by more than 1 in the 60 frames after
    /// PauseAi true.
    /// </summary>
    [Fact]
    public void DelayShootHoldsFireAndPauseAiStopsOfficers()
    {
        var output = Run(Police + "frames 500\nget Player Pedestrian Life\nsend CrimeRate DelayShoot\nframes 115\nget Player Pedestrian Life\n" +
            "send CrimeRate PauseAi false\nmove Player 0 0 -20\nframes 120\nget Player Pedestrian Life\nget Officer Transform position\n" +
            "send CrimeRate PauseAi true\nframes 60\nget Officer Transform position");
        var lives = Got(output, "Player.Pedestrian.Life");
        Assert.True(float.Parse(lives[0]) < 100000);
        Assert.Equal(lives[0], lives[1]);
        Assert.Equal(lives[0], lives[2]);
        Assert.True(Position(output, "Officer.Transform.position", 1).z < Position(output, "Officer.Transform.position", 0).z - 1);
    }

    [Fact]
    public void PoliceLeftBehindAreDroppedAndRefilled_AtAThirdOfTheDistanceOnceNear()
    {
        // Before they get near, 100 units is within playerLostDistance (150); once near, a third of it is the limit.
        var output = Run(Police + "move Player 0 0 -60\nframes 70\nget PoliceCar(Clone) Transform position\nmove Player 0 0 0\n" +
            "frames 300\nmove Player 0 0 -70\nframes 130\nget PoliceCar(Clone) Transform position\nget CrimeRate CrimeRate policeCar");
        // First read: with the player at z -60, the car is still near x 0 after 70 frames. Second
        // read: after the player moves to z -70, the car is at x -50, a spawn point, and two cars
        // remain.
        Assert.Equal(0, Position(output, "PoliceCar(Clone).Transform.position").x, 0);
        Assert.Equal(-50, Position(output, "PoliceCar(Clone).Transform.position", 1).x, 0);
        Assert.Equal(2, Num(output, "CrimeRate.CrimeRate.policeCar"));
    }

    /// <summary>
    /// ReSpawnCar is sent twice with the player at z 20, and the car then reads at x -49.
    /// DestroyCar takes the count from two cars to one and leaves one officer. ResetCrime takes it
    /// to none and removes the officer, so get reports an unknown object, and the wanted level
    /// becomes a hidden 0.
    /// </summary>
    [Fact]
    public void ReSpawnCarReplacesACarAndResetCrimeRemovesAll()
    {
        var output = Run(Police + "move Player 0 0 20\nsend CrimeRate ReSpawnCar PoliceCar(Clone)\nframes 1\nsend CrimeRate ReSpawnCar PoliceCar(Clone)\nframes 1\n" +
            "get PoliceCar(Clone) Transform position\nget CrimeRate CrimeRate policeCar\nsend CrimeRate DestroyCar PoliceCar(Clone)\nframes 1\nget CrimeRate CrimeRate policeCar\nget CrimeRate CrimeRate policeAi\n" +
            "send CrimeRate ResetCrime\nframes 1\nget CrimeRate CrimeRate policeCar\nget Officer Transform position\nshow");
        Assert.Equal("(-49.00, 0.00, 0.00)", Got(output, "PoliceCar(Clone).Transform.position")[0]);
        // DestroyCar drops the whole unit, its officer too, so the parallel lists stay in step.
        Assert.Equal(new[] { "2", "1", "0" }, Got(output, "CrimeRate.CrimeRate.policeCar"));
        Assert.Equal("1", Got(output, "CrimeRate.CrimeRate.policeAi")[0]);
        Assert.Contains("unknown object: Officer", output);
        Assert.Contains("WantedLevel: 0 (hidden)", output);
    }

    /// <summary>
    /// The wave runs twice after a single 130-frame wait; each sends a crime of 40, hits the
    /// officer with AddWindPower and later triggers ManualWeaponSecondary on it. Thirty frames in,
    /// the officer is dead with a non-kinematic body. Thirty more frames leave its Hips bone
    /// non-kinematic, its tag Untagged and a MaleScream one-shot played. Each wave ends with no
    /// officers and a hidden wanted level of 0, and two waves leave cash at 2000.
    /// </summary>
    [Fact]
    public void OfficersDieAndTheWantedLevelClearsForEachWave()
    {
        const string wave = "send CrimeRate checkCrime 40\nframes 1\nsend Officer AddWindPower\nframes 30\nget Officer EnemyController alive\nget Officer Rigidbody isKinematic\n" +
            "frames 30\nget Hips Rigidbody isKinematic\nget Officer GameObject tag\nget Officer AudioSource lastOneShot\nframes 40\ntrigger Officer ManualWeaponSecondary\nframes 100\nget CrimeRate CrimeRate policeAi\nshow\n";
        var output = Run("frames 130\n" + wave + wave);
        Assert.Equal(new[] { "0", "0" }, Got(output, "CrimeRate.CrimeRate.policeAi"));
        Assert.Equal(2, Regex.Matches(output, "WantedLevel: 0 \\(hidden\\)").Count);
        Assert.Contains("Cash: $ 2000", output);
        Assert.Equal(new[] { "False", "False", "False", "Untagged" }, new[] { "Officer.EnemyController.alive", "Officer.Rigidbody.isKinematic", "Hips.Rigidbody.isKinematic", "Officer.GameObject.tag" }.Select(m => Got(output, m)[0]));
        Assert.StartsWith("MaleScream", Got(output, "Officer.AudioSource.lastOneShot")[0]);
    }

    /// <summary>
    /// A car speed of 5 kills the officer and shows cash 1500; a speed of 1 leaves the officer
    /// alive with cash 1000. Either way the crash sound plays.
    /// </summary>
    [Theory]
    [InlineData("0,0,5", 1500, "False")]
    [InlineData("0,0,1", 1000, "True")]
    public void CarCrashKillsOfficersOnlyWhenFast(string velocity, int cash, string alive)
    {
        var output = Run(Police + $"set Car Rigidbody velocity {velocity}\ncollide Car Officer\nget CarSound AudioSource isPlaying\nget Officer EnemyController alive\nframes 1\nshow");
        Assert.Equal("True", Got(output, "CarSound.AudioSource.isPlaying")[0]);
        Assert.Equal(alive, Got(output, "Officer.EnemyController.alive")[0]);
        Assert.Contains("Cash: $ " + cash, output);
    }

    /// <summary>
    /// The building starts moving down only after 61 frames, while the road prop dies at once and
    /// no longer exists as an object 240 frames later. Cash ends at 1300.
    /// </summary>
    [Fact]
    public void CarCrashFellsBuildingsAndSmashesRoadProps()
    {
        var output = Run("frames 200\ncollide Car Building\nget Building Shake startMovingDown\nframes 61\nget Building Shake startMovingDown\n" +
            "collide Car RoadProp\nget RoadProp DestroyRoadProps alive\nframes 1\nshow\nframes 240\nget RoadProp GameObject tag");
        Assert.Equal(new[] { "False", "True" }, Got(output, "Building.Shake.startMovingDown"));
        Assert.Equal("False", Got(output, "RoadProp.DestroyRoadProps.alive")[0]);
        Assert.Contains("Cash: $ 1300", output);
        Assert.Contains("unknown object: RoadProp", output);
    }

    /// <summary>
    /// A bullet hit of 34 vibrates the phone, sets the dust rate to 20 and puts the particle
    /// container and building sound at (30, 0, 30). The building is at y -15 within 150 frames and
    /// still there 30 frames after the first triggerFall. The dust has stopped 150 frames later.
    /// The building is alive after the second triggerFall and dead 300 frames after the third,
    /// counted once, with cash at 1300. The final hit on the fallen building must log no exception.
    /// </summary>
    [Fact]
    public void BuildingsFallInStagesAndCountWhenDown()
    {
        var output = Run("frames 1\nsend Building hitByBullet 34\nget ParticalContainer Transform position\nget Dust1 ParticleSystem rateOverTime\n" +
            "get BuildingSound AudioSource isPlaying\nget BuildingSoundFx Transform position\nframes 150\nget Building Transform position\n" +
            "send Building triggerFall\nframes 30\nget Building Transform position\nframes 150\nget Dust1 ParticleSystem isPlaying\nsend Building triggerFall\nframes 200\nget Building Shake alive\n" +
            "send Building triggerFall\nframes 300\nget Building Shake alive\nshow\nsend Building hitByBullet 1");
        Assert.Contains("The phone vibrates", output);
        Assert.Equal("(30.00, 0.00, 30.00)", Got(output, "ParticalContainer.Transform.position")[0]);
        Assert.Equal(new[] { "20", "True", "(30.00, 0.00, 30.00)" }, new[] { "Dust1.ParticleSystem.rateOverTime", "BuildingSound.AudioSource.isPlaying", "BuildingSoundFx.Transform.position" }.Select(m => Got(output, m)[0]));
        Assert.Equal(-15, Position(output, "Building.Transform.position").y, 0);
        Assert.Equal(-15, Position(output, "Building.Transform.position", 1).y, 0);
        Assert.Equal("False", Got(output, "Dust1.ParticleSystem.isPlaying")[0]);
        Assert.Equal(new[] { "True", "False" }, Got(output, "Building.Shake.alive"));
        Assert.Contains("DestroyedBuildings: 1", output);
        Assert.Contains("Cash: $ 1300", output);
    }

    /// <summary>
    /// SetObject true pulls the prop to within 1 of (10, 0, 0) with gravity off, and release gives
    /// it velocity (0, 0, 10). Thrown into Walker, it kills the walker, gives Traffic velocity (0,
    /// 5, 0) and makes exactly one explosion. Fifteen frames later the prop is gone, and cash is at
    /// 1200.
    /// </summary>
    [Fact]
    public void RoadPropsTakeDamageArePulledThrownAndExplodeOnce()
    {
        var output = Run("frames 200\nsend RoadProp SetObject true\nframes 60\nget RoadProp Transform position\nget RoadProp Rigidbody useGravity\n" +
            "send RoadProp SetObject false\nget RoadProp Rigidbody velocity\nframes 1\nshow\ncollide RoadProp Walker\nget Walker Pedestrian alive\n" +
            "get Traffic Rigidbody velocity\nget Explosion(Clone) Transform position\nframes 15\nget RoadProp Transform position");
        Assert.Equal(1, Vector3.Distance(new Vector3(10, 0, 0), Position(output, "RoadProp.Transform.position")), 2);
        Assert.Equal("False", Got(output, "RoadProp.Rigidbody.useGravity")[0]);
        Assert.Equal("(0.00, 0.00, 10.00)", Got(output, "RoadProp.Rigidbody.velocity")[0]);
        Assert.Contains("Cash: $ 1200", output);
        Assert.Equal(new[] { "False", "(0.00, 5.00, 0.00)" }, new[] { Got(output, "Walker.Pedestrian.alive")[0], Got(output, "Traffic.Rigidbody.velocity")[0] });
        Assert.Single(Got(output, "Explosion(Clone).Transform.position"));
        Assert.Contains("unknown object: RoadProp", output);

        // This second run calls triggerRoadProps on the component directly between typed commands.
        // Damage of 60 with true leaves the prop alive 70 frames later; another 60 with false
        // kills it within a frame, for cash of 1400.
        var hits = Run("frames 200", during: host =>
        {
            var prop = Engine.objects.First(o => o.name == "RoadProp").GetComponent<DestroyRoadProps>();
            prop.triggerRoadProps(60, true, "bullet");
            Type(host, "frames 70\nget RoadProp DestroyRoadProps alive");
            prop.triggerRoadProps(60, false, "bullet");
            Type(host, "frames 1\nget RoadProp DestroyRoadProps alive\nshow");
        });
        Assert.Equal(new[] { "True", "False" }, Got(hits, "RoadProp.DestroyRoadProps.alive"));
        Assert.Contains("Cash: $ 1400", hits);
    }

    /// <summary>
    /// The magnet pulls AiCar below x 15, and the release explodes where the car stands. A pulled
    /// police car cannot move, is drawn below z 40 and leaves with velocity (0, 10, 0); one frame
    /// later it reads at (1, 0, 40), with two cars still counted. AiCar then kills Walker and gives
    /// the police car velocity (0, 1, 0), and cash ends at 1400.
    /// </summary>
    [Fact]
    public void MagnetPullsReleasesBlastsOnceAndThrowsPoliceCars()
    {
        var output = Run(Police + "send AiCar SetObject true\nframes 60\nget AiCar Transform position\nsend AiCar SetObject false\nget Explosion(Clone) Transform position\n" +
            "send PoliceCar(Clone) SetObject true\nframes 60\nget PoliceCar(Clone) CarMotor policeCarData.canMove\nget PoliceCar(Clone) Transform position\n" +
            "send PoliceCar(Clone) SetObject false\nget PoliceCar(Clone) Rigidbody velocity\nframes 1\nget CrimeRate CrimeRate policeCar\nget PoliceCar(Clone) Transform position\n" +
            "collide AiCar Walker\nget Walker Pedestrian alive\ncollide AiCar PoliceCar(Clone)\nget PoliceCar(Clone) Rigidbody velocity\nframes 1\nshow");
        Assert.True(Position(output, "AiCar.Transform.position").x < 15);
        Assert.Equal(Got(output, "AiCar.Transform.position")[0], Got(output, "Explosion(Clone).Transform.position")[0]);
        Assert.Equal("False", Got(output, "PoliceCar(Clone).CarMotor.policeCarData.canMove")[0]);
        Assert.True(Position(output, "PoliceCar(Clone).Transform.position").z < 40);
        Assert.Equal(new[] { "(0.00, 10.00, 0.00)", "(0.00, 1.00, 0.00)" }, Got(output, "PoliceCar(Clone).Rigidbody.velocity"));
        Assert.Equal("(1.00, 0.00, 40.00)", Got(output, "PoliceCar(Clone).Transform.position")[1]);
        Assert.Equal("2", Got(output, "CrimeRate.CrimeRate.policeCar")[0]);
        Assert.Equal("False", Got(output, "Walker.Pedestrian.alive")[0]);
        Assert.Contains("Cash: $ 1400", output);
    }

    /// <summary>
    /// The road prop's weight is 200, and dead and cancelDead turn myIdentity.alive false and back
    /// to true.
    /// </summary>
    [Fact]
    public void ObjectWeightIsSetFromItsClass()
    {
        var output = Run("frames 1\nget RoadProp ObjectIdentity myIdentity.objectWeight\nsend RoadProp dead\nget RoadProp ObjectIdentity myIdentity.alive\n" +
            "send RoadProp cancelDead\nget RoadProp ObjectIdentity myIdentity.alive");
        Assert.Equal(200, Num(output, "RoadProp.ObjectIdentity.myIdentity.objectWeight"));
        Assert.Equal(new[] { "False", "True" }, Got(output, "RoadProp.ObjectIdentity.myIdentity.alive"));
    }

    /// <summary>
    /// The patrol car is moving after 130 frames. Within 600 more it stops at waypoint 1 with the
    /// player where the scene put it, or at waypoint 2 with the player at (50, 0, -5). It drops a
    /// patrol officer 2 units away from it.
    /// </summary>
    [Theory]
    [InlineData("", 1)]
    [InlineData("move Player 50 0 -5", 2)]
    public void PatrolCarStopsAtTheWaypointNearestThePlayer(string move, int waypoint)
    {
        var output = Run(move + "\nframes 130\nget PatrolCar MoveObject canMove\nframes 600\nget PatrolCar MoveObject progressNum\nget PatrolCar MoveObject canMove\n" +
            "get PatrolCar Transform position\nget PatrolPolice(Clone) Transform position");
        Assert.Equal(new[] { "True", "False" }, Got(output, "PatrolCar.MoveObject.canMove"));
        Assert.Equal(waypoint, Num(output, "PatrolCar.MoveObject.progressNum"));
        Assert.Equal(2, Vector3.Distance(Position(output, "PatrolCar.Transform.position"), Position(output, "PatrolPolice(Clone).Transform.position")), 2);
    }

    /// <summary>
    /// BuildingDestruction moves the building sound to (30, 0, 30). CarHit picks pitch 1 or 2 and a
    /// volume from 0.5 to 0.9, but after the pitch is set to 7 a second CarHit leaves it at 7. Each
    /// Sounds call plays its source, WindPower false stops the wind, and clickSound plays the Click
    /// one-shot.
    /// </summary>
    [Fact]
    public void SoundsPlay()
    {
        var output = Run("frames 1\nsend Sounds BuildingDestruction Building\nget BuildingSoundFx Transform position\nsend Sounds CarHit\nget CarSound AudioSource pitch\n" +
            "get CarSound AudioSource volume\nset CarSound AudioSource pitch 7\nsend Sounds CarHit\nget CarSound AudioSource pitch\nsend Sounds FoodFeed\nsend Sounds AmmoFull\n" +
            "send Sounds WindPower true\nsend Sounds clickSound\nget BuildingSound AudioSource isPlaying\nget FoodSound AudioSource isPlaying\nget AmmoSound AudioSource isPlaying\n" +
            "get WindSound AudioSource isPlaying\nsend Sounds WindPower false\nget WindSound AudioSource isPlaying\nget Managers AudioSource lastOneShot");
        Assert.Equal("(30.00, 0.00, 30.00)", Got(output, "BuildingSoundFx.Transform.position")[0]);
        Assert.Contains(Num(output, "CarSound.AudioSource.pitch"), new[] { 1f, 2f });
        Assert.InRange(Num(output, "CarSound.AudioSource.volume"), 0.5f, 0.9f);
        Assert.Equal(7, Num(output, "CarSound.AudioSource.pitch", 1));
        Assert.Equal(new[] { "True", "True", "True", "True" }, new[] { "BuildingSound", "FoodSound", "AmmoSound", "WindSound" }.Select(s => Got(output, s + ".AudioSource.isPlaying")[0]));
        Assert.Equal("False", Got(output, "WindSound.AudioSource.isPlaying")[1]);
        Assert.Equal("Click", Got(output, "Managers.AudioSource.lastOneShot")[0]);
    }

    [Fact]
    public void RateUsAndWatchingAVideoPay()
    {
        // The video pays only once the ad network reports that it was watched to its end.
        var output = Run("frames 1\nset Health Health currentLife 50\nsend VideoAdPanel OnWatchVidoClick\nvideo yes\nsend Health GetHealth PIZZA\n" +
            "send VideoAdPanel OnWatchVidoClick\nshow\nvideo watched\nget VideoAdPanel GameObject activeSelf\nshow\nvideo watched\nsend VideoAdPanel RateUs\nshow");
        // RateUs opens the game's store page through OpenURL.
        Assert.Contains("OpenURL market://details?id=com.example.citysmash", output);
        // Of the two clicks on the video button, only one shows a video.
        Assert.Single(Regex.Matches(output, "IronSource: rewarded video shown"));
        Assert.Equal("False", Got(output, "VideoAdPanel.GameObject.activeSelf")[0]);
        // Cash reads 1000 at the first show, 3000 after the first watched report, and 5000 after
        // the second report and RateUs.
        Assert.Equal(new[] { "1000", "3000", "5000" }, Regex.Matches(output, "^Cash: \\$ (\\d+)", RegexOptions.Multiline).Select(m => m.Groups[1].Value));
    }

    [Fact]
    public void PlayerManagerHoldsThePlayer()
    {
        // The PlayerMnager instance points at the Player object before any frame has run.
        Assert.Equal("Player", Got(Run("get Managers PlayerMnager instance.Player"), "Managers.PlayerMnager.instance.Player")[0]);
    }
}
