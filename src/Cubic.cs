/// <summary>
/// Cubic easing over time t from b at t = 0 to b + c at t = d.
/// </summary>
public class Cubic {
    public static double EaseOut(double t, double b, double c, double d) {
        t = t / d - 1;
        return c * (t * t * t + 1) + b;
    }
}
