/*
 * Names the tracked user events, grouped by feature: overlay, cross-promotion, rating, parents
 * page, full-version banner and lock. Values follow declaration order, so inserting a member
 * shifts every later number.
 */
namespace QuataRen
{
	public enum CsTrackingEvents
	{
		OverlayShow,

		CrossPromoSeenSplash,
		CrossPromoClickSplash,
		CrossPromoEnter,
		CrossPromoExit,
		
		CrossPromoClickSmallIcon,
		CrossPromoEnterSmallIcon,

		CrossPromoClickLargeIcon,
		CrossPromoEnterLargeIcon,
		
		CrossPromoClickTrailer,
		CrossPromoEnterTrailer,

		CrossPromoClickNewsLetter,
		CrossPromoEnterNewsLetter,

		RateBannerClick,
		RateBannerEnter,

		RatePopUpSeen,
		RatePopUpClick,
		RatePopUpEnter,
		RatePopUpExit,

		ParentsClick,
		ParentsEnter,
		ParentsExit,
		
		ParentsNewsLetter,
		ParentsFacebook,
		ParentsPromoToggle,
		ParentsInAppPurchaseToggle,
		ParentsCustomToggle,
		ParentsPrivacyPolicy,

		FullVersionBannerClick,
		FullVersionBannerEnter,

		/// <summary>
		/// Outcomes of a lock prompt.
		/// </summary>
		LockShow,
		LockFail,
		LockSuccess,
		LockCancel,
	}
}
