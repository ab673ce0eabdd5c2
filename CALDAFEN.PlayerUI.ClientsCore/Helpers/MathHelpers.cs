/*
 * Computes factorials and binomial coefficients in int arithmetic and caches every computed value
 * in static dictionaries shared by all callers for the life of the process. Combination and
 * CalculateRoundRobinCombinations both build on Factorial. Factorial recurses downward and stores
 * each intermediate result, so one call also fills the cache for every smaller n.
 */
using System.Runtime.CompilerServices;

namespace CALDAFEN.PlayerUI.ClientsCore.Helpers;

public static class MathHelpers
{
    private static readonly Dictionary<int, int> _factorials = new() { [1] = 1 };
    private static readonly Dictionary<(int n, int k), int> _combinations = new();
    private static readonly Dictionary<(int n, int r), int> _roundRobinCombinations = new();

    public static int Combination(int n, int k)
    {
        if (_combinations.TryGetValue((n, k), out int val))
            return val;

        // For (4, 2): 24 / (2 * 2) = 6. Since 13! exceeds int, exact results need n at most 12.
        int result = Factorial(n) / (Factorial(k) * Factorial(n - k));
        _combinations.Add((n, k), result);
        return result;
    }

    public static int Factorial(int n)
    {
        if (n <= 0)
            return 1;
        if (_factorials.TryGetValue(n, out int val))
            return val;

        int result = n * Factorial(n - 1);

        _factorials.Add(n, result);

        return result;
    }

    public static int CalculateRoundRobinCombinations(int n, int r)
    {
        // Unlike Combination, n equal to r yields 0 here, so choosing 3 of 3 gives 0, not 1.
        if (n <= r)
            return 0;
        if (_roundRobinCombinations.TryGetValue((n, r), out int val))
            return val;

        int result = Factorial(n) / (Factorial(r) * Factorial(n - r));
        _roundRobinCombinations.Add((n, r), result);
        return result;
    }
}
