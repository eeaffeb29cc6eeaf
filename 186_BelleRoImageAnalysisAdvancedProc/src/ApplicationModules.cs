/*
 * Exposes one entry point per application module. Each takes its images as groups of pixel
 * pointer, width, height and depth, then a module-specific Parameters object, then a results
 * array. Every method gets its result by passing only its own name, as a string literal, to
 * Module1.RunApplicationModule, and turns a nonzero reply into true. Eleven methods take results
 * by ref and never assign it. Four take it as out (Granularity, LiveDead, Monopole and
 * NeuriteOutgrowth) and set it to null.
 */
using System.Runtime.InteropServices;

namespace BelleRo.ImageAnalysis.AdvancedProcessing.Primitives
{
	/// <summary>
	/// The biology application modules. Each takes its images as pixel pointers with width,
	/// height and bit depth (an unused image is a null pointer with zero sizes), writes its maps
	/// into the given buffers, returns one row of values per object in results and returns true
	/// when the module ran.
	/// </summary>
	public static class ApplicationModules
	{
		/// <summary>
		/// U1 marshals the bool return as a single byte holding 0 or 1 for callers across the
		/// interop boundary. All fifteen entry points here carry the same attribute.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public static unsafe bool Angiogenesis(void* sourcePixels, int sourceWidth, int sourceHeight, int sourceDepth,
			void* resultPixels, int resultWidth, int resultHeight, int resultDepth,
			Primitives.Angiogenesis.Parameters parameters, ref double[][] results)
		{
			// results is passed by ref and not assigned here, so after the call the caller still
			// holds the same array, or null, that it passed in.
			return Module1.RunApplicationModule("Angiogenesis") != 0;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public static unsafe bool CellCycle(void* dnaContentPixels, int dnaContentWidth, int dnaContentHeight, int dnaContentDepth,
			void* mitoticPixels, int mitoticWidth, int mitoticHeight, int mitoticDepth,
			void* apoptoticPixels, int apoptoticWidth, int apoptoticHeight, int apoptoticDepth,
			void* featureResultPixels, int featureResultWidth, int featureResultHeight, int featureResultDepth,
			void* cellCycleMapPixels, int cellCycleMapWidth, int cellCycleMapHeight, int cellCycleMapDepth,
			Primitives.CellCycle.Parameters parameters, ref double[][] results)
		{
			// The return value rests only on what Module1.RunApplicationModule reports for the
			// literal "CellCycle": a reply of 0 gives false and any other value gives true.
			return Module1.RunApplicationModule("CellCycle") != 0;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public static unsafe bool CellHealth(void* allNucleiPixels, int allNucleiWidth, int allNucleiHeight, int allNucleiDepth,
			void* apoptoticPixels, int apoptoticWidth, int apoptoticHeight, int apoptoticDepth,
			void* deadPixels, int deadWidth, int deadHeight, int deadDepth,
			void* cellHealthResultPixels, int cellHealthResultWidth, int cellHealthResultHeight, int cellHealthResultDepth,
			void* cellHealthMapPixels, int cellHealthMapWidth, int cellHealthMapHeight, int cellHealthMapDepth,
			Primitives.CellHealth.Parameters parameters, ref double[][] results)
		{
			// Renaming the method leaves this literal unchanged, because the string is written out
			// by hand rather than taken from the method name.
			return Module1.RunApplicationModule("CellHealth") != 0;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public static unsafe bool CellScoring(void* sourcePixels, int sourceWidth, int sourceHeight, int sourceDepth,
			void* markerPixels, int markerWidth, int markerHeight, int markerDepth,
			void* dataMapPixels, int dataMapWidth, int dataMapHeight, int dataMapDepth,
			void* cellMapPixels, int cellMapWidth, int cellMapHeight, int cellMapDepth,
			Primitives.CellScoring.Parameters parameters, ref double[][] results)
		{
			// CellScoring takes four image groups: source, marker, data map and cell map. Like the
			// other ref variants, it hands back results untouched.
			return Module1.RunApplicationModule("CellScoring") != 0;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public static unsafe bool CountNuclei(void* sourcePixels, int sourceWidth, int sourceHeight, int sourceDepth,
			void* source2Pixels, int source2Width, int source2Height, int source2Depth,
			void* resultMapPixels, int resultMapWidth, int resultMapHeight, int resultMapDepth,
			Primitives.CountNuclei.Parameters parameters, ref double[][] results)
		{
			// The reply is compared with zero and not with one, so a reply of 2 or -1 also yields
			// true.
			return Module1.RunApplicationModule("CountNuclei") != 0;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public static unsafe bool FiberTracing(void* sourcePixels, int sourceWidth, int sourceHeight, int sourceDepth,
			void* tracingResultPixels, int tracingResultWidth, int tracingResultHeight, int tracingResultDepth,
			void* resultMapPixels, int resultMapWidth, int resultMapHeight, int resultMapDepth,
			Primitives.FiberTracing.Parameters parameters, ref double[][] results)
		{
			// FiberTracing has three image groups, the fewest here together with Angiogenesis's
			// two. Its result still comes from the name alone.
			return Module1.RunApplicationModule("FiberTracing") != 0;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public static unsafe bool Granularity(void* cellPixels, int cellWidth, int cellHeight, int cellDepth,
			void* nuclearPixels, int nuclearWidth, int nuclearHeight, int nuclearDepth,
			void* resultPixels, int resultWidth, int resultHeight, int resultDepth,
			void* cellMapPixels, int cellMapWidth, int cellMapHeight, int cellMapDepth,
			Primitives.Granularity.Parameters parameters, out double[][] results)
		{
			// An out parameter must be assigned on every return path, so results is set to null
			// before the call. A caller that indexes it after a true return gets a
			// NullReferenceException.
			results = null;
			return Module1.RunApplicationModule("Granularity") != 0;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public static unsafe bool LiveDead(void* stainedCellPixels, int stainedCellWidth, int stainedCellHeight, int stainedCellDepth,
			void* cytoplasmPixels, int cytoplasmWidth, int cytoplasmHeight, int cytoplasmDepth,
			void* resultPixels, int resultWidth, int resultHeight, int resultDepth,
			void* wavelength2ResultPixels, int wavelength2ResultWidth, int wavelength2ResultHeight, int wavelength2ResultDepth,
			void* cellMapPixels, int cellMapWidth, int cellMapHeight, int cellMapDepth,
			Primitives.LiveDead.Parameters parameters, out double[][] results)
		{
			// As in Granularity, results comes back null whether the method returns true or false.
			results = null;
			return Module1.RunApplicationModule("LiveDead") != 0;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public static unsafe bool Micronuclei(void* sourcePixels, int sourceWidth, int sourceHeight, int sourceDepth,
			void* apoptoticPixels, int apoptoticWidth, int apoptoticHeight, int apoptoticDepth,
			void* necroticPixels, int necroticWidth, int necroticHeight, int necroticDepth,
			void* probeAPixels, int probeAWidth, int probeAHeight, int probeADepth,
			void* probeBPixels, int probeBWidth, int probeBHeight, int probeBDepth,
			void* featurePixels, int featureWidth, int featureHeight, int featureDepth,
			void* overlayPixels, int overlayWidth, int overlayHeight, int overlayDepth,
			void* cellMapPixels, int cellMapWidth, int cellMapHeight, int cellMapDepth,
			Primitives.Micronuclei.Parameters parameters, ref double[][] results)
		{
			// Micronuclei has eight image groups: 8 × 4 = 32 buffer arguments plus parameters and
			// results make 34 arguments, the most of any entry point.
			return Module1.RunApplicationModule("Micronuclei") != 0;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public static unsafe bool MitoticIndex(void* sourcePixels, int sourceWidth, int sourceHeight, int sourceDepth,
			void* stainingPixels, int stainingWidth, int stainingHeight, int stainingDepth,
			void* overlayPixels, int overlayWidth, int overlayHeight, int overlayDepth,
			void* cellMapPixels, int cellMapWidth, int cellMapHeight, int cellMapDepth,
			Primitives.MitoticIndex.Parameters parameters, ref double[][] results)
		{
			// The caller's results array is left exactly as passed, because it is a ref parameter
			// that is never written.
			return Module1.RunApplicationModule("MitoticIndex") != 0;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public static unsafe bool Monopole(void* sourcePixels, int sourceWidth, int sourceHeight, int sourceDepth,
			void* phalloidinCorrelationMapPixels, int phalloidinCorrelationMapWidth, int phalloidinCorrelationMapHeight, int phalloidinCorrelationMapDepth,
			void* microtubuleMapPixels, int microtubuleMapWidth, int microtubuleMapHeight, int microtubuleMapDepth,
			void* cellMapPixels, int cellMapWidth, int cellMapHeight, int cellMapDepth,
			Primitives.Monopole.Parameters parameters, out double[][] results)
		{
			// Monopole is one of the four out variants, so results is null on return regardless of
			// the reply.
			results = null;
			return Module1.RunApplicationModule("Monopole") != 0;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public static unsafe bool NeuriteOutgrowth(void* sourcePixels, int sourceWidth, int sourceHeight, int sourceDepth,
			void* nuclearPixels, int nuclearWidth, int nuclearHeight, int nuclearDepth,
			void* outgrowthMapPixels, int outgrowthMapWidth, int outgrowthMapHeight, int outgrowthMapDepth,
			void* nuclearMapPixels, int nuclearMapWidth, int nuclearMapHeight, int nuclearMapDepth,
			void* cellMapPixels, int cellMapWidth, int cellMapHeight, int cellMapDepth,
			Primitives.NeuriteOutgrowth.Parameters parameters, out double[][] results)
		{
			// results is nulled before the call, so even if RunApplicationModule throws, the
			// assignment has already happened inside the method.
			results = null;
			return Module1.RunApplicationModule("NeuriteOutgrowth") != 0;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public static unsafe bool NeuriteTracing(void* sourcePixels, int sourceWidth, int sourceHeight, int sourceDepth,
			void* source2Pixels, int source2Width, int source2Height, int source2Depth,
			void* source3Pixels, int source3Width, int source3Height, int source3Depth,
			void* cellMapPixels, int cellMapWidth, int cellMapHeight, int cellMapDepth,
			void* featureResultPixels, int featureResultWidth, int featureResultHeight, int featureResultDepth,
			Primitives.NeuriteTracing.Parameters parameters, ref double[][] results)
		{
			// NeuriteTracing lists cellMap before featureResult, so positional callers must follow
			// this order rather than the order used by CellCycle or CellHealth.
			return Module1.RunApplicationModule("NeuriteTracing") != 0;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public static unsafe bool Gpcr(void* sourcePixels, int sourceWidth, int sourceHeight, int sourceDepth,
			void* darkPixels, int darkWidth, int darkHeight, int darkDepth,
			void* featureResultPixels, int featureResultWidth, int featureResultHeight, int featureResultDepth,
			void* segmentationPixels, int segmentationWidth, int segmentationHeight, int segmentationDepth,
			Primitives.Gpcr.Parameters parameters, ref double[][] results)
		{
			// Gpcr takes a separate dark image group alongside the source image. The result is
			// still decided only by the "Gpcr" literal.
			return Module1.RunApplicationModule("Gpcr") != 0;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public static unsafe bool Translocation(void* compartmentPixels, int compartmentWidth, int compartmentHeight, int compartmentDepth,
			void* probePixels, int probeWidth, int probeHeight, int probeDepth,
			void* cellMapPixels, int cellMapWidth, int cellMapHeight, int cellMapDepth,
			void* classificationResultPixels, int classificationResultWidth, int classificationResultHeight, int classificationResultDepth,
			Primitives.Translocation.Parameters parameters, ref double[][] results)
		{
			// Translocation ends the class. Like ten other entry points, it takes results by ref
			// and returns only the nonzero test of the module reply.
			return Module1.RunApplicationModule("Translocation") != 0;
		}
	}

} // End namespace
