/*
 * Holds one system's parsed data, filled in by FiefMap, and spins the planet around its local Y
 * axis according to its day length.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Planet : MonoBehaviour
{
	// --- ( Header 1 ) --- //
	[Header("System Variables")]
	public string system_name = string.Empty;
	public int x_coordinate = -999;
	public int y_coordinate = -999;
	public float habitability_index = -999.99f;
	public float length_of_day_hr = -999.99f;
	public float axial_tilt_degree = -999.99f;

	void Update()
    {
		// A 24-hour day gives (24/24)*0.55 = 0.55 degrees per second, and a 12-hour day gives 1.1.
		float length_of_days_multiplier = (24.0f / length_of_day_hr) * 0.55f;

		transform.Rotate(0.0f, (-1.0f * length_of_days_multiplier * Time.deltaTime), 0.0f);
	}

	public void OnPointerEnter()
    {
	}

	public void OnPointerExit()
    {
	}
}
