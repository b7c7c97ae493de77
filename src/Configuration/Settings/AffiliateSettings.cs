/*
 * Holds Amazon associate settings that XmlSerializer reads and writes, with one product list per
 * weekday. The seven productsOn* properties expose entries of a private dictionary filled in the
 * constructor, so serialization and the methods below work on the same lists. GetProductList picks
 * the current list after moving the clock back 4.5 hours. GetProducts filters and ranks that list
 * by board, age and time of day. AddPromotionHistory records a promotion into it and trims it once
 * it grows past 120 products.
 */
namespace Ixrodor.Frontend.Configuration.Settings
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	/// <summary>
	/// amazon.xml
	/// 。アマゾンアソシエイト設定保存のシリアライズに使う
	/// </summary>
	public class AffiliateSettings
	{
		/// <summary>
		/// Seeds every DayOfWeek key with an empty list, so the property getters and GetProductList
		/// never look up a missing key.
		/// </summary>
		public AffiliateSettings()
		{
			this.productMap[DayOfWeek.Sunday] = new List<ProductInfo>();
			this.productMap[DayOfWeek.Monday] = new List<ProductInfo>();
			this.productMap[DayOfWeek.Tuesday] = new List<ProductInfo>();
			this.productMap[DayOfWeek.Wednesday] = new List<ProductInfo>();
			this.productMap[DayOfWeek.Thursday] = new List<ProductInfo>();
			this.productMap[DayOfWeek.Friday] = new List<ProductInfo>();
			this.productMap[DayOfWeek.Saturday] = new List<ProductInfo>();
		}

		/// <summary>
		/// アマゾンのアソシエイトタグ。url参照時に使う
		/// </summary>
		[System.Xml.Serialization.XmlAttribute("amazonAssociateTag")]
		public string AssociateTag { get; set; }

		/// <summary>
		/// アマゾンアソシエイトのスクリーンネーム
		/// </summary>
		[System.Xml.Serialization.XmlAttribute("screenName")]
		public string ScreenName { get; set; }

		/// <summary>
		/// Backing store for the seven XmlArray properties; being a private field, it is not
		/// serialized itself.
		/// </summary>
		readonly Dictionary<DayOfWeek, List<ProductInfo>> productMap = new Dictionary<DayOfWeek, List<ProductInfo>>();

		/// <summary>
		/// Each XmlArray property maps one weekday element to the matching dictionary entry, and
		/// its setter replaces that day's whole list.
		/// </summary>
		[System.Xml.Serialization.XmlArray("Sunday")]
		public List<ProductInfo> productsOnSun
		{
			get { return this.productMap[DayOfWeek.Sunday]; }
			set { this.productMap[DayOfWeek.Sunday] = value; }
		}

		[System.Xml.Serialization.XmlArray("Monday")]
		public List<ProductInfo> productsOnMon
		{
			get { return this.productMap[DayOfWeek.Monday]; }
			set { this.productMap[DayOfWeek.Monday] = value; }
		}

		[System.Xml.Serialization.XmlArray("Tuesday")]
		public List<ProductInfo> productsOnTue
		{
			get { return this.productMap[DayOfWeek.Tuesday]; }
			set { this.productMap[DayOfWeek.Tuesday] = value; }
		}

		[System.Xml.Serialization.XmlArray("Wednesday")]
		public List<ProductInfo> productsOnWed
		{
			get { return this.productMap[DayOfWeek.Wednesday]; }
			set { this.productMap[DayOfWeek.Wednesday] = value; }
		}

		[System.Xml.Serialization.XmlArray("Thursday")]
		public List<ProductInfo> productsOnThu
		{
			get { return this.productMap[DayOfWeek.Thursday]; }
			set { this.productMap[DayOfWeek.Thursday] = value; }
		}

		[System.Xml.Serialization.XmlArray("Friday")]
		public List<ProductInfo> productsOnFri
		{
			get { return this.productMap[DayOfWeek.Friday]; }
			set { this.productMap[DayOfWeek.Friday] = value; }
		}

		[System.Xml.Serialization.XmlArray("Saturday")]
		public List<ProductInfo> productsOnSat
		{
			get { return this.productMap[DayOfWeek.Saturday]; }
			set { this.productMap[DayOfWeek.Saturday] = value; }
		}

		/// <summary>
		/// 使うべきProductリストを取得
		/// </summary>
		/// <returns>Productリスト</returns>
		private List<ProductInfo> GetProductList()
		{
			DateTime now = DateTime.Now;
			// Subtracting 4.5 hours makes times before 04:30 count as the previous day: at Tuesday
			// 03:00 the shifted time is Monday 22:30, so Monday's list is returned.
			DayOfWeek offsetted = now.AddHours(-4.5)/* 放映時間帯(AM1:30)にずらす */.DayOfWeek;
			return this.productMap[offsetted];
		}

		/// <summary>
		/// Returns the clock-time difference from t1 to t2, ignoring dates and wrapped into -12 to
		/// +12 hours: for t1 = 23:00 and t2 = 01:00 the raw -22h becomes +2h, and for t1 = 01:00
		/// and t2 = 23:00 the raw +22h becomes -2h.
		/// </summary>
		public static TimeSpan GetTimeDifferential(DateTime t1, DateTime t2)
		{
			TimeSpan difference = t2.TimeOfDay - t1.TimeOfDay;
			if (difference.TotalHours < -12) difference+= TimeSpan.FromHours(24);/* 時刻はひと巡りする。12:00 と 0:00 の時間差は？ */
			if (difference.TotalHours > 12) difference-= TimeSpan.FromHours(24);
			return difference;
		}

		/// <summary>
		/// ファイナライズしたプロダクトリストから条件に合うプロダクトを抜き出す
		/// </summary>
		/// <param name="boardKey">宛先ボード</param>
		/// <param name="postSize">体感1回分</param>
		/// <param name="predSize">体感2回分の前半</param>
		public ProductInfo[] GetProducts(BoardKey boardKey, int postSize, int predSize)
		{
			DateTime now = Chronos.Now;
			// Keeps products with no board or with this board's permanent URL, last promoted
			// within 21 days.
			ProductInfo[] filteredProducts = this.GetProductList()
				.Where(p => p.BoardUrl == null || p.BoardUrl == boardKey.PermanentUrl)
				.Where(p => (now - p.LastPromoted).TotalDays <= 3 * 7)
				.ToArray();

			// A negative difference means the product's promotion clock time has already passed
			// today; zero or positive means it is still ahead.
			Dictionary<ProductInfo, TimeSpan> diff = filteredProducts.ToDictionary(
				p => p,
				p => GetTimeDifferential(now, p.LastPromoted));

			// Takes the postSize products whose clock time passed most recently: with now at
			// 21:00, a product promoted at 20:30 (-0.5h) ranks before one at 18:00 (-3h).
			var post = filteredProducts.Where(p => diff[p].TotalHours < 0)
				.OrderBy(p => Math.Abs(diff[p].TotalHours))
				.Take(postSize);

			// Takes the predSize products whose clock time comes next, e.g. 22:00 gives +1h when
			// now is 21:00.
			var pred = filteredProducts.Where(p => diff[p].TotalHours >= 0)
				.OrderBy(p => Math.Abs(diff[p].TotalHours))
				.Take(predSize);

			// The two groups cannot overlap, so Union only merges them; the result is ordered by
			// difference, earliest clock time first.
			return post.Union(pred).OrderBy(p => diff[p]).ToArray();
		}

		/// <summary>
		/// 履歴登録
		/// </summary>
		public void AddPromotionHistory(BoardKey boardKey, string idType, string productId,
			string title, string genre, string creator, string imageUrl, bool forAdult,
			string affiliateUrl,
			string userAssociateTag, string userScreenName, string userComment, string nodeAssociateTag)
		{
			// The new history entry; its timestamp also becomes the product's LastPromoted below.
			PromotionInfo prom = new PromotionInfo();
			prom.Timestamp = Chronos.Now;
			prom.AffiliateUrl = affiliateUrl;
			prom.AssociateTag = userAssociateTag;
			prom.ScreenName = userScreenName;
			prom.Comment = userComment;
			prom.NodeAssociateTag = nodeAssociateTag;

			// Searches only the current weekday's list, and the board comparison is exact, so
			// products with no board do not match here as they do in GetProducts.
			List<ProductInfo> products = this.GetProductList();
			ProductInfo product = products.FirstOrDefault(p =>
				string.Equals(productId, p.ProductId, StringComparison.Ordinal) && p.IdType == idType && p.BoardUrl == boardKey.PermanentUrl);

			if (product != null)
			{
				IEnumerable<PromotionInfo> collection = product.Promotions.AsEnumerable();

				// 同一宛先への履歴は、最新のものだけを保持する
				if (!string.IsNullOrEmpty(userAssociateTag))
					collection = collection.Where(p => !string.Equals(p.AssociateTag, userAssociateTag, StringComparison.OrdinalIgnoreCase));

				// Puts the new entry first, followed by the remaining history, and keeps at most
				// 64 entries.
				product.Promotions = new PromotionInfo[] { prom }.Concat(collection).Take(64).ToArray();
			}
			else
			{
				// No match on the current list, so a product is created for this board with the
				// new promotion as its only history.
				product = new ProductInfo();
				product.BoardUrl = boardKey.PermanentUrl;
				product.IdType = idType;
				product.ProductId = productId;
				product.Title = title;
				product.Genre = genre;
				product.Creator = creator;
				product.ImageUrl = imageUrl;
				product.ForAdult = forAdult;
				product.Promotions = new PromotionInfo[] { prom };
				products.Add(product);
			}

			product.LastPromoted = prom.Timestamp;

			// Sorts ascending by each product's newest promotion and drops the first, removing the
			// product promoted least recently; one product goes per call.
			if (products.Count > 120)/* 一時リストなら、これだけ保持すればよさげ */
			{
				products.Sort((p1, p2) => p1.Promotions.Max(p => p.Timestamp).CompareTo(p2.Promotions.Max(p => p.Timestamp)));
				products.RemoveAt(0);
			}
		}
	}
}
