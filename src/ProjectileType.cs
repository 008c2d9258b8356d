/// <summary>
/// Two projectile kinds, Shot (0) or Beam (1), with no other value.
/// </summary>
public enum ProjectileType {
	Shot,
	Beam
}
