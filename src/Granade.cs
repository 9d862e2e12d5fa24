/*
 * Declares a grenade model entity that holds speed, direction, active, hit-sphere and shadow
 * fields, and adds no methods of its own.
 */
using Microsoft.Xna.Framework;

namespace AvatarOnslaught
{
    class Granade : ModelEntity
    {
        public float Speed = 1.5f;
        private bool directionUp = true;
        public bool isShooting = false; //active?
        public BoundingSphere HitBox = new BoundingSphere(); //hit area

        ModelEntity shadowModel = new ModelEntity("Effects/ShadowPlane");

        public Granade() : base("Weapons/Granade")
        {

        }
    }
}
