/*
 * Collects performance samples for one set of tags and summarizes their fps and quality level as
 * minimum, average, maximum and median.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Quality
{
	internal class Session
	{
		public Session ( IEnumerable<string> tags )
		{
			_tags = tags.ToList();
		}

		public IEnumerable<string> Tags
		{
			get { return _tags; }
		}

		#region Technical

		private readonly List<string>          _tags;
		private readonly List<PerformanceData> _datas = new List<PerformanceData>();

		#endregion Technical

		#region Public

		public void Add ( PerformanceData data )
		{
			_datas.Add( data );
		}

		public CollectedData Analyze ()
		{
			// Min, Max and Median return 0 with no samples, but Average throws
			// InvalidOperationException, so at least one Add must come before Analyze.
			var data = new CollectedData {
				MinFps = _datas.Min( u => u.Fps, 0 ),
				AverageFps = _datas.Average( u => u.Fps ),
				MaxFps = _datas.Max( u => u.Fps, 0 ),
				MedianFps = _datas.Median( u => u.Fps ),

				MinQl = _datas.Min( u => u.QualityLevel, 0 ),
				AverageQl = _datas.Average( u => u.QualityLevel ),
				MaxQl = _datas.Max( u => u.QualityLevel, 0 ),
				MedianQl = _datas.Median( u => u.QualityLevel )
			};
			return data;
		}

		#endregion Public
	}
}
