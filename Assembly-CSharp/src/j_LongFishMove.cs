/// <summary>
/// The long fish (purplefish, sardine, red_rockfish, yellowfin_tuna, lionfish, breed_fish): a basin
/// creature that moves, is caught and falls in as the lobster does.
/// </summary>
public class j_LongFishMove : J_lobsterMove
{
}
