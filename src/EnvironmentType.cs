/// <summary>
/// Environment kinds; every member name also exists as a constant in Tag.
/// </summary>
public enum EnvironmentType
{
	Water,
	Snow,
	Storm,
	Ice,
	Quicksand,
	Waterfall,
	Tornado,
	Airflow,
	Wet,
	Magma,
	Rapid
}
