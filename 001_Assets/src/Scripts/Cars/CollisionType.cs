// What a car hit, as CarCollisionDetector reports it.
public enum CollisionType
{
	CarToCar,
	CarToWorld,
	CarCollision = CarToCar,	// Raised as CarToCar, checked as CarCollision: one value.
}
