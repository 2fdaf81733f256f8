using MicroF1.GameData;
using UnityEngine;
using Xunit;

public class CarTests
{
    // The player's car on the ground plane with its model. Its CarControl is off: it steers and accelerates only where its
    // aim ray hits the input plane, and the stand-in's Physics.Raycast hits nothing; the test writes the controls in its place.
    private static GameObject Car(Vector3 position)
    {
        GameObject car = (GameObject)Object.Instantiate(Resources.Load("Race/PlayerCar"), position, Quaternion.identity);
        car.GetComponent<CarControl>().enabled = false;
        car.GetComponent<CarAutoResetMonitor>().enabled = false;
        car.SendMessage("AttachModel", Object.Instantiate(Resources.Load("Cars/LowResCar")));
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
}
