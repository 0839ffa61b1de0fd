public enum HitType
{
    commonBullet,
    contact
}
