using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;
using UnityEngine;

/// <summary>
/// Receives the sensing device's points by UDP on port. A datagram is ASCII text: one or more
/// points "x,y" in screen pixels separated by ';', e.g. "960,540;100,200". Each frame, every
/// point received since the last one goes, in order, to J_PlateManager.CalculationUDPData.
/// </summary>
public class J_UDPReceive : MonoBehaviour
{
    public int port = 8888;

    private UdpClient client;

    private void Start()
    {
        client = new UdpClient(port);
    }

    private void Update()
    {
        while (client.Available > 0)
        {
            IPEndPoint remote = null;
            var data = Encoding.ASCII.GetString(client.Receive(ref remote));
            foreach (var point in data.Split(';'))
            {
                var xy = point.Split(',');
                float x, y;
                if (xy.Length == 2 && float.TryParse(xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
                    && float.TryParse(xy[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
                    J_PlateManager.instance.CalculationUDPData(new Vector2(x, y));
            }
        }
    }

    private void OnDestroy()
    {
        if (client != null) client.Close();
    }
}
