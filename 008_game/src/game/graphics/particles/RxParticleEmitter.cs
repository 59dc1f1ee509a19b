using System;
using _root;
using away3d;
using flash.utils;
using engine.core;
using engine.graphics;
using engine.graphics.camera;
using engine.graphics.resources;
using engine.graphics.vfx;
using engine.math;
using game.graphics.shader;
using ParticleVertexBufferPool = _AS3_RxParticleEmitter_406.ParticleVertexBufferPool;

namespace game.graphics.particles
{
	/// <summary>
	/// A burst of GPU-animated particles. Emit draws each particle's start state from the base
	/// particle plus a random spread (the randomness particle and the sphere ranges of the emitter
	/// params) and uploads it once as four vertices per particle; the particle shader moves them
	/// over time from their birth times. Vertex buffers come from pools sized by particle count.
	/// Vertex layout: corner xy, birth time, lifetime | position, angle | velocity, angular
	/// velocity | width, height, half life, 0 | three scales | three colours (bytes, r g b a).
	/// </summary>
	public class RxParticleEmitter : _root.Object
	{
		private static readonly string[] VERTEX_FORMATS = new string[] { "float4", "float4", "float4", "float4", "float3", "bytes4", "bytes4", "bytes4" };
		private static readonly double[] CORNERS = new double[] { -0.5, -0.5, 0.5, -0.5, 0.5, 0.5, -0.5, 0.5 };

		private static Stage3DProxy s_stage3DProxy = null;
		private static uint s_maxParticles = 0;
		private static RxGPUIndexBuffer s_indexBuffer = null;
		private static Vector<ParticleVertexBufferPool> s_pools = new Vector<ParticleVertexBufferPool>(0, false);
		private static Vector<RxParticleEmitter> s_liveEmitters = new Vector<RxParticleEmitter>(0, false);
		private static Random s_random = new Random();

		private static uint s_emitCount = 0;
		private static uint s_numParticlesEmitted = 0;
		private static uint s_emitTime = 0;

		private RxWorldBaseFX m_worldFX;
		private uint m_numParticles;
		private bool m_cameraFacing;
		private uint m_srcBlend;
		private uint m_dstBlend;
		private bool m_emissive;
		private RxParticle m_particleBase;
		private RxParticle m_particleRandomness;

		private RxMesh m_mesh;
		private RxGPUVertexBuffer m_vertexBuffer;
		private ParticleVertexBufferPool m_pool;
		private ByteArray m_vertexData;
		private AxisAlignedBoundingBox m_bbox;
		private double m_lifeTime;
		private double m_repeatTime;

		public RxParticleEmitter(RxWorldBaseFX worldFX)
		{
			m_worldFX = worldFX;
			m_numParticles = 0;
			m_cameraFacing = true;
			m_srcBlend = Stage3DProxy.BLEND_FACTOR_ONE;
			m_dstBlend = Stage3DProxy.BLEND_FACTOR_ZERO;
			m_emissive = false;
			m_particleBase = new RxParticle();
			m_particleRandomness = new RxParticle();
			m_mesh = null;
			m_vertexBuffer = null;
			m_pool = null;
			m_vertexData = null;
			m_bbox = new AxisAlignedBoundingBox();
			m_lifeTime = 0.0;
			m_repeatTime = 0.0;
		}

		//-----------------------------------------------------------
		// shared setup
		//-----------------------------------------------------------

		public static void SetStage3DProxy(Stage3DProxy stage3DProxy)
		{
			s_stage3DProxy = stage3DProxy;
		}

		/// <summary>
		/// The most particles one emitter may have; the shared index buffer is sized for them.
		/// </summary>
		public static void SetMaxParticles(uint maxParticles)
		{
			s_maxParticles = maxParticles;
			if (s_indexBuffer != null)
			{
				s_indexBuffer.Release();
			}
			s_indexBuffer = new RxGPUIndexBuffer();
			Vector<uint> indices = new Vector<uint>(6 * maxParticles, true);
			for (uint i = 0; i < maxParticles; ++i)
			{
				uint index = 6 * i;
				uint vertex = 4 * i;
				indices[index] = vertex;
				indices[index + 1] = vertex + 1;
				indices[index + 2] = vertex + 2;
				indices[index + 3] = vertex;
				indices[index + 4] = vertex + 2;
				indices[index + 5] = vertex + 3;
			}
			s_indexBuffer.Create(s_stage3DProxy, (int)(6 * maxParticles));
			s_indexBuffer.UploadFromVector(indices);
		}

		/// <summary>
		/// Adds a pool of vertex buffers for numParticles particles; emitters take the smallest
		/// pool that fits.
		/// </summary>
		public static void AddPool(uint numParticles, uint initialSize, uint growSize)
		{
			uint count = numParticles;
			RxObjectPool pool = new RxObjectPool(new Func<object>(() => CreateVertexBuffer(count)), null, initialSize, growSize, "ParticleVertexBufferPool" + numParticles);
			ParticleVertexBufferPool entry = new ParticleVertexBufferPool(numParticles, pool);
			uint at = 0;
			while (at < s_pools.length && s_pools[at].m_numParticles < numParticles)
			{
				++at;
			}
			s_pools.splice((int)at, 0, entry);
		}

		/// <summary>
		/// Uploads every live emitter's particles again, after the device was lost.
		/// </summary>
		public static void ReEmitAllParticles()
		{
			for (int i = 0; i < s_liveEmitters.length; ++i)
			{
				s_liveEmitters[i].Upload();
			}
		}

		public static void ResetStats()
		{
			s_emitCount = 0;
			s_numParticlesEmitted = 0;
			s_emitTime = 0;
		}

		public static uint GetEmitCount() { return s_emitCount; }
		public static uint GetNumParticlesEmitted() { return s_numParticlesEmitted; }

		/// <summary>
		/// Milliseconds spent emitting since the last ResetStats.
		/// </summary>
		public static uint GetEmitTime() { return s_emitTime; }

		/// <summary>
		/// The clock particles are timed with, in milliseconds.
		/// </summary>
		public static int getTimer()
		{
			return getTimer_fn.getTimer();
		}

		//-----------------------------------------------------------
		// template
		//-----------------------------------------------------------

		public virtual void Create(uint numParticles, bool cameraFacing)
		{
			m_numParticles = (s_maxParticles > 0 && numParticles > s_maxParticles) ? s_maxParticles : numParticles;
			m_cameraFacing = cameraFacing;
		}

		/// <summary>
		/// A new emitter with this one's settings and a vertex buffer of its own, taken from a pool
		/// when usePool is set (and a pool fits).
		/// </summary>
		public virtual RxParticleEmitter AllocInstance(bool usePool)
		{
			RxParticleEmitter emitter = new RxParticleEmitter(m_worldFX);
			emitter.m_numParticles = m_numParticles;
			emitter.m_cameraFacing = m_cameraFacing;
			emitter.m_srcBlend = m_srcBlend;
			emitter.m_dstBlend = m_dstBlend;
			emitter.m_emissive = m_emissive;
			emitter.m_particleBase.Copy(m_particleBase);
			emitter.m_particleRandomness.Copy(m_particleRandomness);

			if (usePool)
			{
				for (int i = 0; i < s_pools.length; ++i)
				{
					if (s_pools[i].m_numParticles >= m_numParticles)
					{
						emitter.m_pool = s_pools[i];
						emitter.m_vertexBuffer = emitter.m_pool.m_pool.Alloc() as RxGPUVertexBuffer;
						break;
					}
				}
			}
			if (emitter.m_vertexBuffer == null)
			{
				emitter.m_pool = null;
				emitter.m_vertexBuffer = CreateVertexBuffer(m_numParticles);
			}
			if (emitter.m_vertexBuffer == null)
			{
				return null;
			}

			emitter.m_mesh = new RxMesh(emitter.m_vertexBuffer, s_indexBuffer);
			s_liveEmitters.push(emitter);
			return emitter;
		}

		public virtual void DeleteInstance()
		{
			Delete();
		}

		/// <summary>
		/// Gives the vertex buffer back to its pool (or frees it).
		/// </summary>
		public virtual void Delete()
		{
			int index = s_liveEmitters.indexOf(this);
			if (index != -1)
			{
				s_liveEmitters.splice(index, 1);
			}
			if (m_mesh != null)
			{
				m_mesh.Release();
				m_mesh = null;
			}
			if (m_vertexBuffer != null)
			{
				if (m_pool != null)
				{
					m_pool.m_pool.Free(m_vertexBuffer);
				}
				else
				{
					m_vertexBuffer.Release();
				}
				m_vertexBuffer = null;
			}
			m_pool = null;
			m_vertexData = null;
			m_worldFX = null;
		}

		//-----------------------------------------------------------
		// settings
		//-----------------------------------------------------------

		public virtual void SetWorldFX(RxWorldBaseFX worldFX) { m_worldFX = worldFX; }
		public virtual RxWorldBaseFX GetWorldFX() { return m_worldFX; }

		public virtual bool GetCameraFacing() { return m_cameraFacing; }

		public virtual void SetBlendMode(uint srcBlend, uint dstBlend)
		{
			m_srcBlend = srcBlend;
			m_dstBlend = dstBlend;
		}

		public virtual bool IsBlendEnabled()
		{
			return m_srcBlend != Stage3DProxy.BLEND_FACTOR_ONE || m_dstBlend != Stage3DProxy.BLEND_FACTOR_ZERO;
		}

		/// <summary>
		/// Emissive particles also write alpha, which carries their emissive strength.
		/// </summary>
		public virtual void EnableEmissive(bool enable) { m_emissive = enable; }

		/// <summary>
		/// The start values every particle shares.
		/// </summary>
		public virtual RxParticle GetParticleBase() { return m_particleBase; }

		/// <summary>
		/// The spread around the base values: each particle gets base + spread * r, r in -1..1.
		/// </summary>
		public virtual RxParticle GetParticleRandomness() { return m_particleRandomness; }

		/// <summary>
		/// Seconds from the emit until the last particle has died.
		/// </summary>
		public virtual double GetLifeTime() { return m_lifeTime; }

		/// <summary>
		/// The period, in seconds, after which repeating particles are born again.
		/// </summary>
		public virtual double GetRepeatTime() { return m_repeatTime; }

		/// <summary>
		/// The box all particles stay in during their life, in the effect's space.
		/// </summary>
		public virtual AxisAlignedBoundingBox GetBBox() { return m_bbox; }

		//-----------------------------------------------------------
		// emission and drawing
		//-----------------------------------------------------------

		/// <summary>
		/// Draws the start state of every particle and uploads it. Particles are born emitRate per
		/// second from now (all at once without a rate), each shifted by up to the random time.
		/// </summary>
		public virtual void Emit(RxParticleEmitterParams @params)
		{
			if (m_vertexBuffer == null || m_numParticles == 0)
			{
				return;
			}
			int startTimer = getTimer();

			double now = 0.001 * startTimer + @params.m_timeOffset;
			RxParticle b = m_particleBase;
			RxParticle r = m_particleRandomness;
			double emitInterval = (@params.m_emitRate > 0) ? 1.0 / @params.m_emitRate : 0.0;

			uint vertexSize = (uint)RxGPUVertexBuffer.GetVertexBufferSize(Vector_fn.Vector<string>(VERTEX_FORMATS));
			m_vertexData = new ByteArray();
			m_vertexData.endian = Endian.LITTLE_ENDIAN;
			m_vertexData.length = 4 * m_numParticles * vertexSize;
			m_vertexData.position = 0;

			double inf = double.PositiveInfinity;
			double minX = inf, minY = inf, minZ = inf, maxX = -inf, maxY = -inf, maxZ = -inf;
			double longestLife = 0.0;
			RxVector4 accel = @params.m_acceleration;

			for (uint i = 0; i < m_numParticles; ++i)
			{
				double birth = i * emitInterval + Spread(r.m_time0);
				double halfLife = b.m_time1 + Spread(r.m_time1);
				double life = b.m_time2 + Spread(r.m_time2);

				// Position and velocity spread inside the sphere sections of the params, scaled per
				// axis by the randomness particle.
				double px, py, pz, vx, vy, vz;
				SphereSample(@params.m_randPosPhi0, @params.m_randPosPhi1, @params.m_randPosTheta0, @params.m_randPosTheta1, @params.m_randPosRadius0, @params.m_randPosRadius1, out px, out py, out pz);
				SphereSample(@params.m_randVelPhi0, @params.m_randVelPhi1, @params.m_randVelTheta0, @params.m_randVelTheta1, @params.m_randVelRadius0, @params.m_randVelRadius1, out vx, out vy, out vz);
				px = b.m_initPosX + px * r.m_initPosX;
				py = b.m_initPosY + py * r.m_initPosY;
				pz = b.m_initPosZ + pz * r.m_initPosZ;
				vx = b.m_initVelX + vx * r.m_initVelX;
				vy = b.m_initVelY + vy * r.m_initVelY;
				vz = b.m_initVelZ + vz * r.m_initVelZ;
				double angle = b.m_initAngle + Spread(r.m_initAngle);
				double angularVel = b.m_initAngularVel + Spread(r.m_initAngularVel);
				double scaleSpread = Spread(r.m_scale0);
				double scale0 = b.m_scale0 + scaleSpread;
				double scale1 = b.m_scale1 + scaleSpread;
				double scale2 = b.m_scale2 + scaleSpread;
				double colorSpread = s_random.NextDouble() * 2.0 - 1.0;

				for (uint corner = 0; corner < 4; ++corner)
				{
					WriteFloat4(CORNERS[2 * corner], CORNERS[2 * corner + 1], now + birth, life);
					WriteFloat4(px, py, pz, angle);
					WriteFloat4(vx, vy, vz, angularVel);
					WriteFloat4(b.m_width, b.m_height, halfLife, 0.0);
					m_vertexData.writeFloat((float)scale0);
					m_vertexData.writeFloat((float)scale1);
					m_vertexData.writeFloat((float)scale2);
					WriteColor(b.m_color0, r.m_color0, colorSpread);
					WriteColor(b.m_color1, r.m_color1, colorSpread);
					WriteColor(b.m_color2, r.m_color2, colorSpread);
				}

				// Bounds: start and end point of the undamped path, grown by the largest quad.
				double t = life > 0 ? life : 0.0;
				double ex = px + vx * t + 0.5 * accel.x * t * t;
				double ey = py + vy * t + 0.5 * accel.y * t * t;
				double ez = pz + vz * t + 0.5 * accel.z * t * t;
				double size = 0.5 * System.Math.Max(b.m_width, b.m_height) * System.Math.Max(System.Math.Max(System.Math.Abs(scale0), System.Math.Abs(scale1)), System.Math.Abs(scale2));
				minX = System.Math.Min(minX, System.Math.Min(px, ex) - size);
				minY = System.Math.Min(minY, System.Math.Min(py, ey) - size);
				minZ = System.Math.Min(minZ, System.Math.Min(pz, ez) - size);
				maxX = System.Math.Max(maxX, System.Math.Max(px, ex) + size);
				maxY = System.Math.Max(maxY, System.Math.Max(py, ey) + size);
				maxZ = System.Math.Max(maxZ, System.Math.Max(pz, ez) + size);

				if (birth + life > longestLife)
				{
					longestLife = birth + life;
				}
			}

			m_bbox.fromExtremes(minX, minY, minZ, maxX, maxY, maxZ);
			m_lifeTime = longestLife;
			m_repeatTime = longestLife;

			Upload();

			s_emitCount++;
			s_numParticlesEmitted += m_numParticles;
			s_emitTime += (uint)(getTimer() - startTimer);
		}

		/// <summary>
		/// Draws the particles; the shader family has already set its constants and textures.
		/// </summary>
		public virtual void Render(Stage3DProxy stage3DProxy, RxShaderFamilyParticle shaderFamily, uint permutation, RxCamera3D camera)
		{
			if (m_mesh == null || m_vertexData == null)
			{
				return;
			}
			stage3DProxy.SetBlendFactors(m_srcBlend, m_dstBlend);
			stage3DProxy.SetColorMask(Stage3DProxy.COLOR_MASK_RGB | (m_emissive ? Stage3DProxy.COLOR_MASK_A : 0u));
			if (m_mesh.Bind(0, uint.MaxValue))
			{
				stage3DProxy.DrawTriangles(0, (int)(2 * m_numParticles));
			}
			stage3DProxy.SetColorMask(Stage3DProxy.COLOR_MASK_RGBA);
		}

		//-----------------------------------------------------------
		// private
		//-----------------------------------------------------------

		private static RxGPUVertexBuffer CreateVertexBuffer(uint numParticles)
		{
			RxGPUVertexBuffer vertexBuffer = new RxGPUVertexBuffer();
			if (s_stage3DProxy == null || !vertexBuffer.Create(s_stage3DProxy, (int)(4 * numParticles), Vector_fn.Vector<string>(VERTEX_FORMATS), true))
			{
				vertexBuffer.Release();
				return null;
			}
			return vertexBuffer;
		}

		private void Upload()
		{
			if (m_vertexBuffer == null || m_vertexData == null)
			{
				return;
			}
			m_vertexData.position = 0;
			m_vertexBuffer.UploadFromByteArray(m_vertexData, 0, (int)(4 * m_numParticles));
			Vector<uint> combos = new Vector<uint>(1, true);
			combos[0] = (uint)((1 << VERTEX_FORMATS.Length) - 1);
			m_mesh.PrepareForBinding(s_stage3DProxy, combos);
		}

		private static double Spread(double range)
		{
			return range * (s_random.NextDouble() * 2.0 - 1.0);
		}

		/// <summary>
		/// A point in the sphere section: elevation phi and heading theta in radians, distance
		/// between radius0 and radius1.
		/// </summary>
		private static void SphereSample(double phi0, double phi1, double theta0, double theta1, double radius0, double radius1, out double x, out double y, out double z)
		{
			double phi = phi0 + (phi1 - phi0) * s_random.NextDouble();
			double theta = theta0 + (theta1 - theta0) * s_random.NextDouble();
			double radius = radius0 + (radius1 - radius0) * s_random.NextDouble();
			double cosPhi = System.Math.Cos(phi);
			x = radius * cosPhi * System.Math.Cos(theta);
			y = radius * System.Math.Sin(phi);
			z = radius * cosPhi * System.Math.Sin(theta);
		}

		private void WriteFloat4(double x, double y, double z, double w)
		{
			m_vertexData.writeFloat((float)x);
			m_vertexData.writeFloat((float)y);
			m_vertexData.writeFloat((float)z);
			m_vertexData.writeFloat((float)w);
		}

		private void WriteColor(RxVector4 color, RxVector4 spread, double amount)
		{
			m_vertexData.writeByte(ToByte(color.x + spread.x * amount));
			m_vertexData.writeByte(ToByte(color.y + spread.y * amount));
			m_vertexData.writeByte(ToByte(color.z + spread.z * amount));
			m_vertexData.writeByte(ToByte(color.w + spread.w * amount));
		}

		private static int ToByte(double value)
		{
			if (value <= 0) return 0;
			if (value >= 1) return 255;
			return (int)(value * 255.0 + 0.5);
		}
	}
}
