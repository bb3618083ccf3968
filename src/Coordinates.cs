using System;
using UnityEngine;

/// <summary>
/// A map position in degrees.
/// </summary>
public class Coordinates {

    const double EarthRadius = 6378137;

    public double latitude;
    public double longitude;

    /// <summary>
    /// Equirectangular around (0, 0): map z (metres north) gives latitude, map x (metres east)
    /// longitude.
    /// </summary>
    public static Coordinates convertVectorToCoordinates(Vector3 position) {
        Coordinates coordinates = new Coordinates();
        coordinates.latitude = position.z / EarthRadius * 180 / Math.PI;
        coordinates.longitude = position.x / EarthRadius * 180 / Math.PI;
        return coordinates;
    }
}
