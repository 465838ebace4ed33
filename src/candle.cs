using UnityEngine;

/// <summary>
/// Candle tool: lights up once placed and is removed by an explosion.
/// </summary>
public class candle : MonoBehaviour
{
    /// <summary>
    /// Inactive child holding the candle's light, so a dragged candle stays dark.
    /// </summary>
    public GameObject candleLight;

    public void turnOnLight()
    {
        candleLight.SetActive(true);
    }

    public void destroy()
    {
        Destroy(gameObject);
    }
}
