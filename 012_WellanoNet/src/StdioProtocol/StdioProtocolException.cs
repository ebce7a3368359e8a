using System.Diagnostics.CodeAnalysis;
using Wellano.Common;
using Wellano.Persistence.Core;

namespace Wellano.Net.StdioProtocol;
