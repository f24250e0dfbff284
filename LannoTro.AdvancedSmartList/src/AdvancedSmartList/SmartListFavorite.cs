namespace LannoTro.AdvancedSmartList
{
	/// <summary>
	/// The host's 'Visible To' levels of a SmartList favorite, as its save level drop-down list
	/// numbers them. 0 is a favorite that is not saved (the default view of a category).
	/// </summary>
	internal enum SmartListSaveLevel : short
	{
		System = 1,
		Company = 2,
		UserClass = 3,
		UserId = 4
	}

	/// <summary>
	/// The favorite selected in the SmartList explorer's tree view: its category (the SmartList
	/// object type of the product's dictionary), its name and the level it is saved at.
	/// </summary>
	internal class SmartListFavorite
	{
		private short _productId;
		private short _categoryId;
		private string _categoryName;
		private SmartListSaveLevel _saveLevel;
		private string _name;

		/// <param name="smartList">The integrator whose explorer the favorite was selected in.</param>
		/// <param name="productId">ASI_Favorite_Dict_ID, the dictionary the category belongs to.</param>
		/// <param name="categoryId">ASI_Favorite_Type, the category within that dictionary.</param>
		/// <param name="name">The favorite's name; empty for a category's default view.</param>
		internal SmartListFavorite(SmartListIntegrator smartList, short productId, short categoryId, string categoryName, SmartListSaveLevel saveLevel, string name)
		{
			_productId = productId;
			_categoryId = categoryId;
			_categoryName = (categoryName == null) ? "" : categoryName.Trim();
			_saveLevel = saveLevel;
			_name = (name == null) ? "" : name.Trim();
		}

		internal short ProductId
		{
			get
			{
				return _productId;
			}
		}

		internal short CategoryId
		{
			get
			{
				return _categoryId;
			}
		}

		internal string CategoryName
		{
			get
			{
				return _categoryName;
			}
		}

		internal SmartListSaveLevel SaveLevel
		{
			get
			{
				return _saveLevel;
			}
		}

		internal string Name
		{
			get
			{
				return _name;
			}
		}
	}
}
