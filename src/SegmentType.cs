/*
 * Shared enums. AdType values are distinct bits, so they can be combined bitwise;
 * DiscoveryLanguage uses -1 for all. SegmentType values are fixed numbers, not a running sequence.
 */
namespace PodcastDiscovery
{
    public enum AdType : int
    {
        Unknown = 0,
        BrandAssociation = 1,
        DirectResponse = 2,        
        TuneIn = 4,
        AppDownload = 8,
        SelfPromo = 16
    }
	public enum DiscoveryLanguage : int
	{
        Unknown = 0,
        All = -1,
		English = 1,
        Spanish = 2
	}
    public enum SegmentType : int
    {
        None = 0,
        KnownProgramming = 1,
        Unknown = 2,
        Junk = 7,
        RecurringJunk = 9,
        UntitledProgramming = 10,
        PartTitledProgramming = 12,
        KnownSpot = 17,
        UntitledSpot = 18,
        PartTitledSpot = 19,
        DiscoveryInProgress = 21,
        Unpaid = 49
    }
}
