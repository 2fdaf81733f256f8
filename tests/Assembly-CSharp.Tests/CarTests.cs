using System.Collections.Generic;
using MF1ServerOperations;
using MicroF1.GameData;
using UnityEngine;
using Xunit;

public class CarTests
{
    // The player's car on the ground plane with its model. Its CarControl is off (it aims through the race's camera at the
    // track framework's input plane); the test writes the controls in its place.
    private static GameObject Car(Vector3 position)
    {
        GameObject car = (GameObject)Object.Instantiate(Resources.Load("Race/PlayerCar"), position, Quaternion.identity);
        car.GetComponent<CarControl>().enabled = false;
        car.GetComponent<CarAutoResetMonitor>().enabled = false;
        car.SendMessage("AttachModel", Object.Instantiate(Resources.Load("Cars/LowResCar_Alpha")));
        return car;
    }

    [Fact]
    public void HoldingAccelerateRaisesSpeedAndGearAndBrakingBringsSpeedDown()
    {
        using (Game game = new Game(false))
        {
            CarPhysicsNew physics = Car(Vector3.zero).GetComponent<CarPhysicsNew>();
            physics.Acceleration = 1f;
            game.Frames(240);

            Assert.InRange(physics.Speed, 40f, 90f);
            Assert.InRange(physics.Gear, 3, 7);
            Assert.True(physics.transform.position.z > 150f);

            float speed = physics.Speed;
            physics.Acceleration = 0f;
            physics.Brake = 1f;
            game.Frames(30);
            Assert.True(physics.Speed < speed - 8f);
        }
    }

    [Fact]
    public void OnTheStraightTheGrandPrixCarWithItsDrsOpenPullsAwayFromTheSameCarWithout()
    {
        using (Game game = new Game(false))
        {
            CarPhysicsNew open = Car(new Vector3(-50f, 0f, 0f)).GetComponent<CarPhysicsNew>();
            CarPhysicsNew shut = Car(new Vector3(50f, 0f, 0f)).GetComponent<CarPhysicsNew>();
            foreach (CarPhysicsNew physics in new[] { open, shut })
            {
                // the grand prix's handling, as CarSpawner gives it to the race's car
                physics.SendMessage("AttachHandlingModel", Resources.Load<Challenge>("ChallengeContext/Challenges/beta_04").CarHandling.PhysicsData);
                physics.Acceleration = 1f;
            }
            game.Frames(300);   // up to the back straight's speed
            open.UsingDRS = true;
            game.Frames(90);    // the three seconds of the zone

            Assert.True(open.transform.position.z > shut.transform.position.z + 3f);
        }
    }

    [Fact]
    public void TwoOverlappingCarsArePushedApartAndBothRaiseTheCollision()
    {
        using (Game game = new Game(false))
        {
            GameObject left = Car(new Vector3(-0.5f, 0f, 0f));
            GameObject right = Car(new Vector3(0.5f, 0f, 0f));
            int collisions = 0;
            left.GetComponent<CarCollisionDetector>().CollisionOccurredEvent += (velocity, type) => collisions += type == CollisionType.CarToCar ? 1 : 0;
            right.GetComponent<CarCollisionDetector>().CollisionOccurredEvent += (velocity, type) => collisions += type == CollisionType.CarToCar ? 1 : 0;
            game.Frames(10);

            Assert.Equal(2, collisions);
            Assert.True(right.transform.position.x - left.transform.position.x > 1.5f);
        }
    }

    [Fact]
    public void InTheRaceTheTouchBrakeZoneBrakesAndTheKersButtonBoosts()
    {
        using (Game game = new Game(false))
        {
            RaceSessionTests.EnterRace();
            game.Frames(300);
            UserState user = GameSession.Users.LocalUser;
            CarPhysicsNew physics = user.CarPointer.GetComponent<CarPhysicsNew>();
            float speed = physics.Speed;
            game.Frames(10);
            float gain = physics.Speed - speed;

            user.HandleInRaceEvent(InRaceEvent.InRaceEventFlags.ResetKers);
            Host.PressKey(KeyCode.Space, 1f);
            game.Frames(1);
            speed = physics.Speed;
            game.Frames(10);
            Assert.True(physics.UsingKERS && user.KERSAmount < 7f);
            Assert.True(physics.Speed - speed > gain * 1.1f);

            // a finger left of the steering area (the right three quarters of the screen) is the brake
            Host.Touch(new Touch { position = new Vector2(100f, 300f), phase = TouchPhase.Stationary });
            game.Frames(2);
            speed = physics.Speed;
            game.Frames(10);
            Assert.Equal(1f, physics.Brake);
            Assert.True(physics.Speed < speed - 3f);
        }
    }

    [Fact]
    public void ASpeedAssistZoneTheCarIsInAsksForBrakingUntilTheCarLeavesIt()
    {
        using (Game game = new Game(false))
        {
            RaceSessionTests.EnterRace();
            game.Frames(300);
            CarControl control = GameSession.Users.LocalUser.CarPointer.GetComponent<CarControl>();
            // a brake zone (no speed given: it brakes at any speed) above the racing car, then dropped over it
            GameObject zone = new GameObject("SpeedAssistZone", typeof(SpeedAssistZone));
            zone.transform.position = control.transform.position + Vector3.up * 50f;
            BoxCollider box = zone.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = new Vector3(30f, 5f, 30f);
            game.Frames(2);
            Assert.False(control.ForceAssistBrake);
            zone.transform.position = control.transform.position;
            game.Frames(2);
            Assert.True(control.ForceAssistBrake);

            zone.transform.position += Vector3.up * 50f;
            game.Frames(2);
            Assert.False(control.ForceAssistBrake);
        }
    }

    [Fact]
    public void ACarOffTheTarmacForFiveSecondsIsFadedAndResetToItsLastProgressOnTheTrack()
    {
        using (Game game = new Game(false))
        {
            RaceSessionTests.EnterRace();
            game.Frames(470);
            GameObject car = GameSession.Users.LocalUser.CarPointer;
            CarLap lap = car.GetComponent<CarLap>();
            float onTrack = lap.GetNormalizedProgress();
            car.GetComponent<CarControl>().enabled = false;
            car.GetComponent<LocalCarPositionSetter>().MoveCarToPosition(new Vector3(60f, 0f, 120f), Quaternion.identity);
            car.GetComponent<CarPhysicsNew>().Acceleration = 0.3f;
            CameraFade fade = Object.FindObjectOfType<CarCamera>().GetComponent<CameraFade>();
            float darkest = 0f;
            for (int i = 0; i < 140; i++)
            {
                game.Frames(1);
                darkest = Mathf.Max(darkest, fade.Alpha);
            }
            Assert.Equal(0f, darkest);
            Assert.True(car.transform.position.x > 50f);

            for (int i = 0; i < 30; i++)
            {
                game.Frames(1);
                darkest = Mathf.Max(darkest, fade.Alpha);
            }
            Assert.Equal(1f, darkest);
            Assert.InRange(lap.GetNormalizedProgress(), onTrack - 0.005f, onTrack);
            Assert.Contains(SurfaceType.SurfaceID.Tarmac_Surface, car.GetComponent<CarPhysicsNew>().CurrentSurfaceIds);
        }
    }

    [Fact]
    public void OffTheTarmacTheCarsGrassEffectEmitsAndLaysSkidTrailsUntilItIsBackOnTheTarmac()
    {
        using (Game game = new Game(false))
        {
            RaceSessionTests.EnterRace();
            game.Frames(470);
            GameObject car = GameSession.Users.LocalUser.CarPointer;
            ParticleSystem grass = car.transform.Find("Effects/Grass").GetComponent<ParticleSystem>();
            TrailController skid = car.transform.Find("Effects/Grass/Skid").GetComponent<TrailController>();
            Assert.False(grass.enableEmission);

            car.GetComponent<CarControl>().enabled = false;
            car.GetComponent<LocalCarPositionSetter>().MoveCarToPosition(new Vector3(60f, 0f, 120f), Quaternion.identity);
            CarPhysicsNew physics = car.GetComponent<CarPhysicsNew>();
            physics.Acceleration = 1f;
            game.Frames(20);
            Assert.True(grass.enableEmission);
            Assert.Contains(skid.GetComponentsInChildren<TrailRenderer>(), t => t.gameObject.activeSelf);

            physics.Acceleration = 0f;
            physics.Brake = 1f;
            game.Frames(150); // reset to the track
            Assert.Contains(SurfaceType.SurfaceID.Tarmac_Surface, physics.CurrentSurfaceIds);
            Assert.False(grass.enableEmission);
        }
    }

    [Fact]
    public void ANetworkedCarExtrapolatesItsPacketStreamWithEachPredictionMethod()
    {
        foreach (NetworkedCar.Method method in new[] { NetworkedCar.Method.v0, NetworkedCar.Method.v1, NetworkedCar.Method.v2, NetworkedCar.Method.v3 })
        {
            using (Game game = new Game(false))
            {
                new GameObject("GameSession", typeof(GameSession));
                GameSession.SetupSession(typeof(GhostRaceState));
                GameSession.RaceState = GameSession.AvailableRaceState[0];
                NetworkedCar car = new GameObject("Remote", typeof(Rigidbody), typeof(NetworkedCar)).GetComponent<NetworkedCar>();
                car.UpdateQueue = new Queue<NormalCarData>();
                car.OutgoingState = new RacerStateUpdateEvent();
                car.SetCarState(new UserState());
                car.ActorNumber = 2;
                car.PredictionMethod = method;

                // a packet every 100 ms from a car at 20 m/s along z, then 400 ms without one
                for (int i = 0; i < 40; i++)
                {
                    if (i % 3 == 0 && i < 30)
                    {
                        car.UpdateQueue.Enqueue(new NormalCarData { Timestamp = (int)(Time.time * 1000), PosZ = 20f * Time.time, VelZ = 20f, RotW = 1f });
                    }
                    game.Frames(1);
                }

                Assert.InRange(car.transform.position.z, 20f * Time.time - 2f, 20f * Time.time);
                Assert.InRange(car.ExtrapolateTime, 400, 450);
            }
        }
    }
}
