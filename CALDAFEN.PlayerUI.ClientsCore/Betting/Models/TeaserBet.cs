/*
 * Teaser bet that keeps its first selection in the inherited Odd and the others in TeaserOdds,
 * while Points maps each selection to its point value. AddOdd and RemoveOdd keep Odd, the list and
 * Points in step. Reset clears amounts, the free-play flag and error state, but keeps the
 * selections, points and BuyPoints.
 */
using CALDAFEN.PlayerUI.ClientsCore.Account.Models;
using CALDAFEN.PlayerUI.ClientsCore.Events.Models;
using CALDAFEN.PlayerUI.SDK.DTO.Types;

namespace CALDAFEN.PlayerUI.ClientsCore.Betting.Models;

public record TeaserBet : Bet
{ 
    private List<Odd> _teaserOdds = [];
    private Dictionary<Odd, float> _points = [];

    public TeaserBet()
    {
        WagerType = CWagerType.Teaser_TieLoseLose;
    }
    
    public List<Odd> TeaserOdds
    {
        get => _teaserOdds;
        set => _teaserOdds = value;
    }

    /// <summary>
    /// Counts Odd plus the extra selections, assuming Odd is set. With Odd null and an empty list
    /// it still gives 1.
    /// </summary>
    public int TeaserLegs => TeaserOdds.Count + 1;

    private bool _cannotTeaserError;
    public bool CannotTeaserError
    {
        get => _cannotTeaserError;
        set => _cannotTeaserError = value;
    }

    public Dictionary<Odd, float> Points
    {
        get => _points;
        set => _points = value;
    }

    public void AddOdd(Odd odd, float points)
    {
        ArgumentNullException.ThrowIfNull(odd, nameof(odd));

        // The first selection added fills Odd and later ones are appended to TeaserOdds. Adding a
        // selection already in the list appends it again, while its Points entry is only
        // overwritten.
        if (Odd is null)
        {
            Odd = odd;
            SetOddPoints(odd, points);
            return;
        }
        
        TeaserOdds.Add(odd);
        SetOddPoints(odd, points);
    }

    public void RemoveOdd(Odd odd)
    {
        ArgumentNullException.ThrowIfNull(odd, nameof(odd));

        // Removing the primary selection promotes the first extra one into Odd and takes it out of
        // TeaserOdds, so it is not counted twice. With no extras, Odd becomes null.
        if (Odd?.Equals(odd) ?? false)
        {
            Odd = TeaserOdds.FirstOrDefault();
            
            if (Odd != null) TeaserOdds.Remove(Odd);
            
            Points.Remove(odd);
            
            return;
        }

        TeaserOdds.Remove(odd);
        Points.Remove(odd);
    }
    
    private void SetOddPoints(Odd odd, float points)
    {
        // Replacing an existing key keeps one points entry per selection, where Add alone would
        // throw on a duplicate.
        if(Points.ContainsKey(odd))
        {
            Points[odd] = points;
        }
        else
        {
            Points.Add(odd, points);
        }
    }

    public BuyPoints? BuyPoints { get; set; }

    public override void Reset()
    {
        RiskAmount = 0;
        ToWinAmount = 0;
        WagerAmount = 0;
        FreePlay = false;
        
        ResetErrorState();
    }
}
